using System;
using System.Text;
using System.Net;
using System.IO;

namespace was.pspf.pspfhi
{
	// handles fetching the current version string from the Internet
	public class CObtainCurrentVersion 
	{
		// look at an intenet website and return the current version.	
        // return null on exception
        // callers should be able to handle their own version of what to do in cases like this, which
        // might be the most common if the site got removed or an ISP were down, etc.
        public static string FetchCurrentVersionString( )
        {
            // The version file is expected to hold one number that can be compared with the local
            // version.
            string html_url = @"http://updates.example/public/20060925-018/screenshots/currentversion.txt";
            StringBuilder sb = new StringBuilder();
            byte[] buffer= new byte[8192];
            HttpWebResponse httpWebResponse = null;

            try
            {
                // Build an HttpWebRequest for the URL.
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(html_url);

                // Get an HttpWebResponse.
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                // Get the response stream.
                Stream receiveStream = httpWebResponse.GetResponseStream();

                // Pipe response stream to the string builder.
                string htmlBlock=null;
                int block=0;

                do
                {
                    // Read returns 0 only at the end of the stream, and that ends the loop.
                    block = receiveStream.Read(buffer, 0, buffer.Length);

                    if(block!=0)
                    {
					    // ASCII maps each byte to one char, so splitting the text at buffer
					    // boundaries is harmless. Bytes above 127 become '?'.
					    htmlBlock = Encoding.ASCII.GetString(buffer, 0, block);
                        sb.Append(htmlBlock);
                    }

                } while(block>0);
            }
            catch(Exception)
            {
                // Any failure, including an HTTP error status raised by GetResponse, yields null
                // and drops any text already read.
                return null;
            }
            finally
            {
                // Closing the response also closes its stream and frees the connection.
                if(httpWebResponse!=null)
                    httpWebResponse.Close();
            }

            // The text is returned untrimmed. An empty body gives "", not null.
            return sb.ToString();
        }
	}// end of class
}// end of namespace
