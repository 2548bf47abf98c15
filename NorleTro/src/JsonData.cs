namespace RALNEBEXAgent
{
    /// <summary>Config.json beside the launcher.</summary>
    public class JsonData
    {
        public string Tooltiptime { get; set; }
        public string NotifyTooltip { get; set; }
        public string LauncherType { get; set; }
        public string Reg32Path { get; set; }
        public string Reg64Path { get; set; }
        public ApplicationSettings LauncherexeName { get; set; }
        public string SourceType { get; set; }
        public LoginSettings LoginSettings { get; set; }
    }

    /// <summary>Where the remote store is and how to log in to it. Password and S3 keys are encrypted.</summary>
    public class LoginSettings
    {
        public string MemberName { get; set; }
        public string IpAddress { get; set; }
        public int port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string S3accessKey { get; set; }
        public string S3secretKey { get; set; }
        public string S3bucketName { get; set; }
        public string RemoteFilePath { get; set; }
    }

    /// <summary>MemberConfig.json, fetched from the remote store for the member.</summary>
    public class MemberJsonData
    {
        public string SourceType { get; set; }
        public LoginSettings LoginSettings { get; set; }
        public PathSettings PathSettings { get; set; }
        public ApplicationSettings BatSettings { get; set; }
        public ApplicationSettings RegFileSettings { get; set; }
    }

    /// <summary>One setting for each kind of client.</summary>
    public class ApplicationSettings
    {
        public string DIET { get; set; }
        public string TWS { get; set; }
        public string CNT { get; set; }
        public string Admin { get; set; }
    }

    /// <summary>Remote folders of the clients' zips, the launcher and the daily files.</summary>
    public class PathSettings : ApplicationSettings
    {
        public string Launcher { get; set; }
        public string Masters { get; set; }
        public string ErrorCodes { get; set; }
        public string BhavCopy { get; set; }
        public string Misc { get; set; }
    }

    /// <summary>Version.json: the version of each client and of the launcher.</summary>
    public class VersionData
    {
        public VersionInfo Diet { get; set; }
        public VersionInfo TWS { get; set; }
        public VersionInfo CNT { get; set; }
        public VersionInfo Admin { get; set; }
        public VersionInfo Launcher { get; set; }
    }

    public class VersionInfo
    {
        public string version { get; set; }
        public string updateflag { get; set; }
    }
}
