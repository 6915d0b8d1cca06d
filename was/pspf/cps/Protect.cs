/*
 * Tracks a trial period with a DES-encrypted key file in the local application data folder, plus
 * registry values read and written through CRegEntry. KeyName, Key, IV and Allowance must all be
 * set before CheckProtection, which reads the file to pick a status. The file holds either a
 * placeholder, a trial start date, or a purchased marker with a user ID. Once the date check
 * fails, a registry marker is written, and that marker is checked before the date on later calls.
 * A separate registry count is read and written through the static methods.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

using was.pspf.registry;

namespace was.pspf.cps
{
    /// <summary>
    /// Thrown by CheckProtection when a required setter was not called.
    /// </summary>
    public class NotAllParametersSpecifiedException : Exception
    {
        public NotAllParametersSpecifiedException() : base() { }
    }

    public class Protect
    {
        string _key;
        string _IV;
        string _keyName;
        string _keyPath;
        int _allowance;
        NotAllParametersSpecifiedException _notAllParametersSpecifiedException;

        public string KeyName { set { _keyName = value; } }
        public string Key { set { _key = value; } }
        public string IV { set { _IV = value; } }
        public int Allowance { set { _allowance = value; } }

        public Protect()
        {
            _keyPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            _notAllParametersSpecifiedException = new NotAllParametersSpecifiedException();
        }

        public ProtectionStatus CheckProtection()
        {
            // An Allowance of zero counts as unset. The same exception instance, created in the
            // constructor, is thrown on every call.
            if (_key == null || _IV == null || _keyName == null || _allowance == 0)
                throw _notAllParametersSpecifiedException;

            ProtectionStatus protectionStatus;

            // First run: the placeholder is written, then overwritten with today's date, so the
            // trial starts today. SeedKeyFile writes nothing if the file could not be created.
            if (!File.Exists(_keyPath + @"\" + _keyName))
            {
                MakeNewKeyFile();
                SeedKeyFile();
                protectionStatus = ProtectionStatus.TrialPeriodRunning;

                return protectionStatus;
            }

            //read keystring
            string keyString = ReadKeyFile();
            // The placeholder remains when an earlier seeding did not finish. Seeding is retried,
            // and the file is re-read to confirm the date replaced the placeholder.
            if (keyString == "new key file")
            {
                try
                {
                    SeedKeyFile();
                }
                catch (Exception)
                {
                    return ProtectionStatus.ErrorProcessingKey;
                }

                if (ReadKeyFile() == "new key file")
                {
                    return ProtectionStatus.ErrorProcessingKey;
                }
                return ProtectionStatus.TrialPeriodRunning;
            }
            else if (keyString.StartsWith("licence has been purchased"))
            {
                int index = keyString.IndexOf(",") + 1;
                keyString.Substring(index, keyString.Length - index);

                return ProtectionStatus.Licenced;
            }


            // This check comes before the date check, so once the marker exists the status is
            // TrialExpired whatever date the file holds.
            if (RegistryExpiredMarker())
            {
                return ProtectionStatus.TrialExpired;
            }

            // Example: a start day of 0 and an Allowance of 30 give a target of day 30. The trial
            // is running through day 29 and expires on day 30.
            if (CheckAllowance(keyString))
            {
                return ProtectionStatus.TrialPeriodRunning;
            }
            else
            {
                MarkExpiredInReg();

                return ProtectionStatus.TrialExpired;
            }

        }

        public void MakeNewKeyFile()
        {
            WriteToSeed("new key file");
        }

        /// <summary>
        /// Decrypts the whole file as text with the same Key and IV as WriteToSeed. Any failure,
        /// such as a missing file or wrong key, yields an empty string.
        /// </summary>
        string ReadKeyFile()
        {
            FileStream fileReader = null;
            StreamReader streamReader = null;
            string retString = "";
            try
            {
                fileReader = new FileStream(_keyPath + @"\" + _keyName, FileMode.Open, FileAccess.Read);
                DESCryptoServiceProvider desCsp = new DESCryptoServiceProvider();
                desCsp.Key = Encoding.ASCII.GetBytes(_key);
                desCsp.IV = Encoding.ASCII.GetBytes(_IV);
                CryptoStream decStream = new CryptoStream(fileReader, desCsp.CreateDecryptor(), CryptoStreamMode.Read);
                streamReader = new StreamReader(decStream);
                retString = streamReader.ReadToEnd();
                fileReader.Flush();
                streamReader.Close();
                fileReader.Close();
            }
            catch (Exception)
            {
                if (streamReader != null)
                    streamReader.Close();
                if (fileReader != null)
                    fileReader.Close();
            }

            return retString;
        }

        /// <summary>
        /// DateTime.ToString and Convert.ToDateTime in CheckAllowance both use the current
        /// culture's date format.
        /// </summary>
        void SeedKeyFile()
        {

            if (!File.Exists(_keyPath + @"\" + _keyName))
                return;

            WriteToSeed(DateTime.Today.ToString());
        }

        /// <summary>
        /// Text that does not parse as a date counts as still inside the trial.
        /// </summary>
        bool CheckAllowance(string dateString)
        {
            try
            {
                DateTime start = Convert.ToDateTime(dateString);
                DateTime now = DateTime.Today;

                DateTime targetTime = start.AddDays((double)_allowance);

                if (now.CompareTo(targetTime) < 0)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                return true;
            }
        }

        public void WritePerminantSeed(string userID)
        {
            WriteToSeed("licence has been purchased," + userID);
            putUserIDInRegistry(userID);
        }

        /// <summary>
        /// FileMode.Create replaces any earlier content. If the file cannot be opened, the error is
        /// printed and nothing is written.
        /// </summary>
        void WriteToSeed(string text)
        {
            FileStream fileWriter = null;
            try
            {
                fileWriter = new FileStream(_keyPath + @"\" + _keyName, FileMode.Create, FileAccess.Write);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
            }
            if (fileWriter == null)
                return;

            DESCryptoServiceProvider desCsp = new DESCryptoServiceProvider();
            desCsp.Key = Encoding.ASCII.GetBytes(_key);
            desCsp.IV = Encoding.ASCII.GetBytes(_IV);
            CryptoStream encStream = new CryptoStream(fileWriter, desCsp.CreateEncryptor(), CryptoStreamMode.Write);
            byte[] data = Encoding.ASCII.GetBytes(text);
            encStream.Write(data, 0, data.Length);
            // Closing the crypto stream writes the final padded block; without it the last block
            // would be missing and decryption would fail.
            encStream.Close();

            fileWriter.Close();
        }

        /// <summary>
        /// Returns 29 when the file holds no parsable date. Otherwise it returns the whole days
        /// left, going negative after expiry. Example: start day 0, Allowance 30, today day 25
        /// gives 5.
        /// </summary>
        public int GetDaysRemaining()
        {
            string dateString = ReadKeyFile();

            DateTime start;
            try
            {
                start = Convert.ToDateTime(dateString);
            }
            catch (Exception)
            {
                return 29;
            }
            DateTime targetTime = start.AddDays((double)_allowance);
            DateTime now = DateTime.Today;
            TimeSpan remaining = TimeSpan.FromTicks(targetTime.Ticks - now.Ticks);
            Console.WriteLine("Installed Date:" + start.ToShortDateString() + " Allowance:" + _allowance.ToString());
            Console.WriteLine("Expire Date:" + targetTime.ToShortDateString());
            Console.WriteLine("Current Date:" + now.ToShortDateString() + " Remaining Allowance:" + remaining.Days.ToString());
            return remaining.Days;
        }
        void MarkExpiredInReg()
        {
            // Only the presence of this value matters to RegistryExpiredMarker; the number itself
            // is never read.
            CRegEntry.setKeyValue("calibration", 100);
        }

        bool RegistryExpiredMarker()
        {
            if (CRegEntry.readKeyValue("calibration") != null)
                return true;

            return false;
        }

        void putUserIDInRegistry(string userID)
        {
            CRegEntry.setKeyValue("UserId", userID);
        }

        public static void SetCountValue(long count)
        {
            CRegEntry.setKeyValue("c_calibration", count);
        }

        public static long GetCountValue()
        {
            // Returns 0 when the count has never been stored.
            if (CRegEntry.readKeyValue("c_calibration") == null)
                return 0;

            return (long)CRegEntry.readKeyValue("c_calibration");
        }
    }
}
