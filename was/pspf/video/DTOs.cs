namespace was.pspf.video
{
    /// <summary>
    /// Result of copying a single file; NOT_COPIED is the default value.
    /// </summary>
    public enum ECopyStatus
    {
        NOT_COPIED, COPY_OK, COPY_FAIL
    }


    /// <summary>
    /// What a copy list holds; only UNKNOWN is set so far.
    /// </summary>
    public enum ListFileTypes
    {
        UNKNOWN
    }

    public enum ITunesOpStatus
    {
        OK, NOT_INSTALLED, OPTIONS_INCORRECT, FAILED
    }

    /// <summary>
    /// DVD_PROTECTED is never returned by getDVD.
    /// </summary>
    enum DVDFindStatusCode
    {
        DVD_FOUND, DVD_NOTFOUND, DVD_PROTECTED
    }

    

}
