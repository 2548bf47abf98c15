/*
 * Reads a local Config.json, finds the installed client through the Windows registry, then brings
 * the installation up to date from a remote store before starting the client executable. Control
 * runs Main → LoadRegExeVersion → GetVersionDetails → LauncherProcess. The registry gives the
 * install folder. A per-member MemberConfig.json and a Version.json are then fetched over SFTP or
 * from Amazon S3, each source falling back to the other, and the source that worked is written
 * back into the config. After that the launcher, the data archives (Masters, ErrorCodes, BhavCopy,
 * Misc) and the client zip are downloaded and extracted as needed. All state lives in static
 * fields filled in that order, so later steps rely on exename, InstallationPath, MemberjsonData
 * and the version fields set earlier. Most outcomes, successful or not, end in startexe, which
 * imports a .reg file and starts the client at most once per run.
 */
using System;
using System.ServiceProcess;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using RALNEBEXAgent;
using System.Windows.Forms;
using System.Runtime.Versioning;
using Microsoft.Win32;
using Newtonsoft.Json;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;
using System.Threading.Tasks;
using Amazon;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.IO.Compression;
namespace NorleTro
{
    /// <summary>
    /// Everything is static and shares one set of fields. The methods only work when called in the
    /// order Main sets up: registry and type mapping first, then the member config, then versions
    /// and downloads.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Holds the contents of Config.json from the working directory. It is read once in Main
        /// and rewritten only when a download source fails over, so its SourceType records the last
        /// source that worked.
        /// </summary>
        private static JsonData jsonData;
        /// <summary>
        /// Holds the per-member settings from MemberConfig.json, downloaded in LauncherProcess. It
        /// stays null until then. LoadPathDetails and every later download read it, so they must
        /// run after that download has succeeded.
        /// </summary>
        private static MemberJsonData MemberjsonData;
        /// <summary>
        /// exeversion holds the client version read from the installed Version.json. exename is the
        /// client executable picked by LauncherType. batname is the script, relative to the install
        /// folder, that is run after a launcher update.
        /// </summary>
        public static string exeversion, exename, batname;
        /// <summary>
        /// Subkeys under HKEY_LOCAL_MACHINE for the 32-bit and 64-bit registry views, built in
        /// LoadRegExeVersion. An empty regpath means no known LauncherType was matched.
        /// </summary>
        public static string regpath = "", reg64path = "";
        /// <summary>
        /// The current SFTP session. SFTPConnect replaces it with a new object on every call, and
        /// callers pass this field to DownloadFileAsync, so a download always uses the session the
        /// most recent connect created.
        /// </summary>
        public static Chilkat.SFtp sftp;
        /// <summary>
        /// InstallationPath ends with a backslash once GetVersionDetails has set it, because
        /// several paths are built by plain concatenation onto it. The Masters, Backup, ErrorCodes
        /// and BhavCopy paths are subfolders of it and have no trailing separator.
        /// </summary>
        public static string InstallationPath = "", clientZipName = "", Masterpath = "", ErrorCodespath = "", BhavCopypath = "", backuppath = "", clientRemotePath = "";
        /// <summary>
        /// Client-update switch read from Version.json for the current LauncherType. Only "Y", in
        /// either case, lets the client update go ahead. Its initial empty value means no update.
        /// </summary>
        public static string remote_exeupdateflag = "";
        /// <summary>
        /// The remote launcher version is set only when Version.json marks the launcher with
        /// updateflag "Y". The local one is the file version of the launcher executable in the
        /// install folder's Launcher subfolder. Both must be non-empty before they are compared.
        /// </summary>
        public static string remote_launcherversion = "", Local_launcherversion = "";        
        public static System.Windows.Forms.NotifyIcon notify;
        /// <summary>
        /// Balloon display time in milliseconds, converted from Tooltiptime in Config.json.
        /// </summary>
        public static int time;
        public static  System.Threading.Thread syncThread;
        public static string  membername = "";
        /// <summary>
        /// S3connectFlag is cleared by S3DownloadFile only when S3 reports a proxy-type error and
        /// an SFTP fallback connection succeeds. LauncherProcess reads it to decide which source
        /// actually delivered the file.
        /// </summary>
        public static bool SFTPconnectFlag = true, S3connectFlag = true;
        /// <summary>
        /// Becomes true only after the client process has really been started. startexe checks it
        /// first, so the many error paths that call startexe cannot launch the client twice.
        /// </summary>
        private static bool exeStarted = false;
        /// <summary>
        /// Console window used for progress messages. Many failure paths dispose it just before or
        /// after starting the client.
        /// </summary>
        private static ConsoleUI consoleUI;
        /// <summary>
        /// Reg_Filename is the .reg file name, relative to InstallationPath, that startexe imports
        /// before launching. It is set by LoadPathDetails from the member config.
        /// </summary>
        public static string Reg_batname, Reg_Filename;

        /// <summary>
        /// The single-threaded apartment is needed for the Windows Forms message boxes and the
        /// notify icon used throughout. Main only prepares the UI and calls LoadRegExeVersion,
        /// which runs the whole update and launch synchronously before Main returns.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Visual styles and text rendering must be configured before any form or message box
            // is created, so these two calls come first.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            consoleUI = new ConsoleUI();
            try
            {
                // The relative name is resolved against the current directory, not the
                // executable's folder. Starting the program from another working directory finds
                // no file, and the null branch below is taken.
                jsonData = LoadJsonData("Config.json");                
                WriteLog("Program.cs", "LoadConfigData", "GartaFen Started at" + DateTime.Now.ToString());
                consoleUI.LogMessage("GartaFen Started at:" + DateTime.Now.ToString());
                if (jsonData != null)
                {                    
                    // Convert.ToInt32 throws on a non-numeric Tooltiptime. That lands in the catch
                    // below, which still offers to start the client.
                    time = Convert.ToInt32(jsonData.Tooltiptime);
                    Tooltip();
                    // Registry lookup, downloads, updates and the launch all happen inside this
                    // call.
                    LoadRegExeVersion();
                }
                else
                {
                    // A missing or unreadable Config.json ends the run here without launching
                    // anything, since neither the client name nor its folder is known.
                    Console.WriteLine("jsondata not loaded");
                    consoleUI.LogMessage("Something went wrong.Contact Administrator.");
                    WriteLog("LoadjsonData", "LoadjsonData", "jsondata not loaded");
                    MessageBox.Show("Something went wrong.Contact Administrator.");
                    consoleUI.Dispose();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error found" + ex);
                WriteLog("LoadjsonData", "LoadjsonData", ex.Message);
                consoleUI.LogMessage("Something went wrong.Contact Administrator." + ex);
                System.Windows.Forms.MessageBox.Show("Something went wrong.Contact Administrator.");
                consoleUI.Dispose();
                // After a startup failure the user may still start the existing client. startexe
                // then works from whatever static paths were filled before the failure.
                if (MessageBox.Show("Do you want to continue?", "Confirmation",
                   MessageBoxButtons.YesNo,
                   MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    startexe();
                }
                else
                {
                    Application.Exit();
                }
                
            }
        }
        /// <summary>
        /// Shows a tray icon whose balloon title is the member name and whose text comes from
        /// Config.json. The icon file is loaded from the current directory. If it is missing, the
        /// constructor throws and Main's catch handles it.
        /// </summary>
        public static void Tooltip()
        {

            System.Drawing.Icon ico1 = new Icon(Directory.GetCurrentDirectory() + @"\" + "ODINLOGO.ico");

            notify = new System.Windows.Forms.NotifyIcon(new Container());
            notify.Icon = ico1;
            notify.Visible = true;
            notify.BalloonTipIcon = ToolTipIcon.Info;
            notify.BalloonTipTitle = jsonData.LoginSettings.MemberName + "_GartaFen";
            notify.BalloonTipText = jsonData.NotifyTooltip;
            consoleUI.LogMessage(jsonData.NotifyTooltip);
            // The balloon is shown for the number of milliseconds in time. The call returns
            // immediately and the rest of startup continues.
            notify.ShowBalloonTip(time);

        }
               
        
        /// <summary>
        /// Returns null both when the file is absent and when reading or parsing fails, so Main's
        /// single null check covers both cases. Only the failure case shows a message box and
        /// closes the console window.
        /// </summary>
        private static JsonData LoadJsonData(string jsonFilePath)
        {
            try
            {
                if (System.IO.File.Exists(jsonFilePath))
                {
                    string jsonText = System.IO.File.ReadAllText(jsonFilePath);

                    // Deserialize JSON into the JsonData object
                    return JsonConvert.DeserializeObject<JsonData>(jsonText);                    
                }
                Console.WriteLine("json file doesnot exists");
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error reading JSON: {ex.Message}");
                WriteLog("LoadExeVersion", "LoadExeversion", ex.Message);
                consoleUI.LogMessage("Something went wrong.Contact Administrator." + ex);
                System.Windows.Forms.MessageBox.Show("Something went wrong.Contact Administrator.");
                consoleUI.Dispose();
                return null;
            }
        }
        /// <summary>
        /// Maps LauncherType (DIET, TWS, CNT or ADMIN) to a registry subkey, a client executable
        /// and a client zip name, then hands over to GetVersionDetails. TWS and CNT share the same
        /// registry subkey and differ only in the executable name taken from Config.json.
        /// </summary>
        public static void LoadRegExeVersion()
        {
            try
            {
                if (jsonData != null)
                {

                    if (jsonData.LauncherType == "DIET")
                    {
                        regpath = jsonData.Reg32Path + @"\RALNEBEX DietClient\Application\";
                        reg64path = jsonData.Reg64Path + @"\RALNEBEX DietClient\Application\";
                        exename = jsonData.LauncherexeName.DIET;                        
                        
                        // The zip name is derived from the executable name, so "App64.exe" becomes
                        // "App64.zip". Replace changes every ".exe" in the name, not only the
                        // extension.
                        clientZipName = jsonData.LauncherexeName.DIET.Replace(".exe", ".zip");

                    }
                    else if (jsonData.LauncherType == "TWS")
                    {
                        regpath = jsonData.Reg32Path + @"\RALNEBEX Client\Application\";
                        reg64path = jsonData.Reg64Path + @"\RALNEBEX Client\Application\";
                        exename = jsonData.LauncherexeName.TWS;                       
                        clientZipName = jsonData.LauncherexeName.TWS.Replace(".exe", ".zip");
                    }
                    else if (jsonData.LauncherType == "CNT")
                    {
                        regpath = jsonData.Reg32Path + @"\RALNEBEX Client\Application\";
                        reg64path = jsonData.Reg64Path + @"\RALNEBEX Client\Application\";
                        exename = jsonData.LauncherexeName.CNT;
                       
                        clientZipName = jsonData.LauncherexeName.CNT.Replace(".exe", ".zip");
                    }
                    else if (jsonData.LauncherType == "ADMIN")
                    {
                        regpath = jsonData.Reg32Path + @"\RALNEBEX Administrator\Application\";
                        reg64path = jsonData.Reg64Path + @"\RALNEBEX Administrator\Application\";
                        exename = jsonData.LauncherexeName.Admin;
                       
                        clientZipName = jsonData.LauncherexeName.Admin.Replace(".exe", ".zip");
                    }

                    // An unmatched LauncherType leaves regpath empty, so nothing further runs and
                    // no client is started on this path.
                    if (regpath != "" && exename != "")
                    {
                        // A "64" anywhere in the executable name selects the 64-bit variant, here,
                        // in GetVersionDetails and in GetRegFilename. The 32-bit path is still the
                        // one passed on; GetVersionDetails switches to reg64path itself.
                        if (exename.Contains("64"))
                        {
                            WriteLog("LoadExeVersion", "LoadExeversion", reg64path + "," + exename + "," + clientZipName);
                        }
                        else
                        {
                            WriteLog("LoadExeVersion", "LoadExeversion", regpath + "," + exename + "," + clientZipName);
                        }
                        
                        GetVersionDetails(regpath, exename);
                        
                    }
                    
                }
            }
            catch (Exception ex)
            {
                WriteLog("LoadExeVersion", "LoadExeversion", ex.Message);
                consoleUI.LogMessage("Something went wrong.Contact Administrator." + ex);
                System.Windows.Forms.MessageBox.Show("Something went wrong.Contact Administrator.");
                consoleUI.Dispose();
            }
        }
        /// <summary>
        /// Reads the remote client folder, the post-update script and the .reg file name for the
        /// current LauncherType from MemberjsonData. It must run after MemberConfig.json is loaded
        /// and after LoadRegExeVersion has set exename. A null MemberjsonData throws and is
        /// reported by the catch below.
        /// </summary>
        public static void LoadPathDetails()
        {
            try
            {
                if (jsonData != null)
                {

                    if (jsonData.LauncherType == "DIET")
                    {
                        clientRemotePath = MemberjsonData.PathSettings.DIET;
                        batname = MemberjsonData.BatSettings.DIET;
                        Reg_Filename = GetRegFilename(exename, MemberjsonData.RegFileSettings.DIET);
                    }
                    else if (jsonData.LauncherType == "TWS")
                    {
                        clientRemotePath = MemberjsonData.PathSettings.TWS;
                        batname = MemberjsonData.BatSettings.TWS;
                        Reg_Filename = GetRegFilename(exename, MemberjsonData.RegFileSettings.TWS);
                    }
                    else if (jsonData.LauncherType == "CNT")
                    {
                        clientRemotePath = MemberjsonData.PathSettings.CNT;
                        batname = MemberjsonData.BatSettings.CNT;
                        Reg_Filename = GetRegFilename(exename, MemberjsonData.RegFileSettings.CNT);
                    }
                    else if (jsonData.LauncherType == "ADMIN")
                    {
                        clientRemotePath = MemberjsonData.PathSettings.Admin;
                        batname = MemberjsonData.BatSettings.Admin;
                        Reg_Filename = GetRegFilename(exename, MemberjsonData.RegFileSettings.Admin);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                WriteLog("LoadExeVersion", "LoadExeversion", ex.Message);
                consoleUI.LogMessage("Something went wrong.Contact Administrator." + ex);
                System.Windows.Forms.MessageBox.Show("Something went wrong.Contact Administrator.");
                consoleUI.Dispose();
            }
        }
        /// <summary>
        /// Builds the .reg file name from the configured name and the executable's bitness: the
        /// text before the first dot gets "64.reg" or "32.reg" appended. For example, "Client.reg"
        /// with "App64.exe" gives "Client64.reg", and with "App.exe" gives "Client32.reg". A
        /// configured name with more dots keeps only its first segment.
        /// </summary>
        public static string GetRegFilename(string exename, string regfilename)
        {
            string[] splitregfilename = regfilename.Split(new[] { '.' });
            if (exename.Contains("64"))
            {
                regfilename = splitregfilename[0] + "64.reg";
                
            }
            else
            {
                regfilename = splitregfilename[0] + "32.reg";                
            }
            return regfilename;
        }
        /// <summary>
        /// Finds the install folder from the "Path" value of the client's registry key, derives the
        /// data folders from it and reads the local versions. It then runs LauncherProcess to
        /// completion. If the key or the value is missing, nothing is downloaded or launched from
        /// here.
        /// </summary>
        public static void GetVersionDetails(string regpath, string exename)
        {
            // Starts from the 32-bit view. For a 64-bit executable name the 64-bit view replaces
            // it, but only when reg64path exists there; otherwise the 32-bit key is kept.
            RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            key = key.OpenSubKey(regpath);            
            if (exename.Contains("64"))
            {
                RegistryKey key64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (key64 != null && key64.OpenSubKey(reg64path) != null)
                {
                    key = key64.OpenSubKey(reg64path);
                }
            }
            // The using block disposes whichever key was chosen in the end.
            using (key)
            {
                WriteLog("GetVersionDetails", "key", key.ToString() + " exename :"+ exename);
                if (key!=null)
                {
                    WriteLog("LoadExeVersion", "key", key.ToString());
                    object path = key.GetValue("Path");
                    if (path != null)
                    {
                        try
                        {
                            WriteLog("GetVersionDetails", "path", path.ToString());
                            consoleUI.LogMessage("Installation Path initializing..");
                            // A trailing backslash is added because later code joins names such as
                            // "NewLauncher" and Reg_Filename straight onto InstallationPath. For
                            // example, "C:\App" becomes "C:\App\".
                            if (!path.ToString().EndsWith(@"\"))
                            {
                                path = path.ToString() + @"\";
                            }
                            InstallationPath = path.ToString();
                            Masterpath = System.IO.Path.Combine(path.ToString(), "Masters");
                            backuppath = System.IO.Path.Combine(path.ToString(), "Backup");
                            ErrorCodespath = System.IO.Path.Combine(path.ToString(), "ErrorCodes");
                            BhavCopypath = System.IO.Path.Combine(path.ToString(), "BhavCopy");
                            
                            WriteLog("GetVersionDetails", "InstallationPath", InstallationPath);
                            // Reading the installed Version.json also sets remote_exeupdateflag,
                            // and possibly remote_launcherversion, from the local file.
                            // LauncherProcess reads both again from the downloaded copy. A missing
                            // local file throws into the catch below, and nothing is launched on
                            // that path.
                            exeversion = GetRemoteVersion(System.IO.Path.Combine(InstallationPath, "Version.json"));
                            consoleUI.LogMessage("InstallationPath.." + InstallationPath);

                            if (System.IO.Directory.Exists(InstallationPath + @"\" + "Launcher"))
                            {
                                var folder = new DirectoryInfo(InstallationPath + @"\" + "Launcher");
                                // Takes the first file whose name matches the launcher pattern. If
                                // there is no match, indexing throws and the catch below reports
                                // it.
                                var info = folder.GetFiles("*GartaFen.exe*")[0];
                                Local_launcherversion = FileVersionInfo.GetVersionInfo(info.FullName).FileVersion;

                            }
                            WriteLog("GetVersionDetails", "step 1:", "Launcherversion :" + Local_launcherversion + "Local " + exename + " Version" + exeversion);

                            // Blocks the main thread until the whole asynchronous update has
                            // finished. GetAwaiter().GetResult() rethrows the original exception
                            // rather than wrapping it in an AggregateException, so the catch below
                            // sees it directly.
                            LauncherProcess().GetAwaiter().GetResult();
                        }
                        catch (Exception ex)
                        {
                            WriteLog("Program.cs", "GetversionDetails", ex.Message);
                            consoleUI.LogMessage("Something went wrong.Contact Administrator." + ex);
                            MessageBox.Show("Something went wrong.Contact Administrator.");
                            consoleUI.Dispose();
                        }
                    }
                    else
                    {
                        WriteLog("Program.cs", "GetversionDetails", "Reg path not accessible " + key);
                    }
                }
            }
            
            
        }
        /// <summary>
        /// Runs the update in phases. First it fetches MemberConfig.json using the credentials in
        /// Config.json, then Version.json, then compares versions. It may update the launcher,
        /// refresh the data archives when mastercheck reports them stale, and offer a client update
        /// with a backup. It always ends by starting the client. Each download is judged by whether
        /// the local file exists afterwards, not by a returned value.
        /// </summary>
        public static async Task LauncherProcess()
        {
            LoginSettings loginsettings = jsonData.LoginSettings;
            bool connected = false;
            string localfile = "";
            string remotefile = "";
            try
            {
                membername = jsonData.LoginSettings.MemberName;
                WriteLog("LauncherProcess", "Member Name:", membername);
                if (!string.IsNullOrEmpty(membername))
                {
                    // When MemberName is empty both paths stay empty. No member config can then be
                    // loaded, and the method ends in the plain launch at the bottom.
                    localfile = Path.Combine(Directory.GetCurrentDirectory(), "MemberConfig.json");
                    // The remote layout is <RemoteFilePath>Config/<member>/MemberConfig.json.
                    // RemoteFilePath is joined without a separator, so it must supply its own
                    // trailing slash.
                    remotefile = loginsettings.RemoteFilePath + @"Config/" + membername + @"/" + "MemberConfig.json";
                }
                // Any old copy is deleted first, so that a file present after the download proves
                // this run fetched it.
                if (System.IO.File.Exists(localfile))
                {
                    System.IO.File.Delete(localfile);
                }
                WriteLog("LauncherProcess", "Source type:", jsonData.SourceType);
                // The configured source is tried first and the other one is the fallback. When the
                // fallback works, Config.json is rewritten with the new SourceType so the next run
                // starts with it. An unknown SourceType downloads nothing.
                switch (jsonData.SourceType)
                {

                    case "SFTP":
                        connected = SFTPConnect();
                        consoleUI.LogMessage("SFTP Connect.. " + connected.ToString());
                        if (connected)
                        {
                            WriteLog("LauncherProcess", "SFTP Connect..", connected.ToString());
                            await DownloadFileAsync(sftp, remotefile, localfile);
                        }
                        else
                        {
                            // When SFTP cannot connect, S3 is tried with the Config.json
                            // credentials. S3connectFlag is cleared only by a proxy-type S3 error
                            // followed by a good SFTP connect, so it is still true in most other
                            // outcomes.
                            await S3DownloadFile(remotefile, localfile);
                            WriteLog("LauncherProcess", "S3connectFlag :", S3connectFlag.ToString());
                            if (S3connectFlag)
                            {
                                jsonData.SourceType = "S3";
                                var json = JsonConvert.SerializeObject(jsonData);
                                // The whole settings object is serialized back over the same
                                // Config.json that Main read from the working directory.
                                System.IO.File.WriteAllText("Config.json", json);
                                WriteLog("DownloadMember", "DownloadMember", "S3 connected");
                            }
                        }
                        break;
                    case "S3":
                        await S3DownloadFile(remotefile, localfile);
                        WriteLog("LauncherProcess", "S3connectFlag1 :", S3connectFlag.ToString());
                        // A false flag means S3 was unreachable and S3DownloadFile already
                        // connected SFTP once. A fresh connection is made here before the
                        // download.
                        if (!S3connectFlag)
                        {
                            connected = SFTPConnect();
                            consoleUI.LogMessage("SFTP Connect.. " + connected.ToString());
                            if (connected)
                            {
                                await DownloadFileAsync(sftp, remotefile, localfile);
                                if (SFTPconnectFlag)
                                {
                                    jsonData.SourceType = "SFTP"; 
                                    var json = JsonConvert.SerializeObject(jsonData);
                                    System.IO.File.WriteAllText("Config.json", json);
                                    WriteLog("DownloadMember", "DownloadMember", "SFTP connected");
                                }
                            }
                        }
                        break;

                }
                
                // The member config counts as downloaded only if the file exists. A parse error
                // goes to the catch below and leaves MemberjsonData null.
                if (System.IO.File.Exists(localfile))
                {
                    WriteLog("DownloadMember", "DownloadMember", "Member config file downloaded");
                    MemberjsonData = JsonConvert.DeserializeObject<MemberJsonData>(File.ReadAllText(localfile));                    
                }
                else
                {
                    WriteLog("DownloadMember", "DownloadMember", "Member config file not able to download");
                }
             }

            catch (Exception ex)
            {
                consoleUI.LogMessage("Member config file not able to download");
                WriteLog("LauncherProcess", "LauncherProcess", "Member config file not able to download" + ex.ToString());
            }
            
            // Without member settings there are no remote paths or member credentials, so all
            // updates are skipped and only the installed client is started.
            if (MemberjsonData != null)
            {
                try
                {
                    WriteLog("LauncherProcess", "step 1:", "Launcher Process start ");
                    // Every download after Version.json uses the member-level S3 credentials and
                    // RemoteFilePath from this object, not those in Config.json.
                    LoginSettings membersettings = MemberjsonData.LoginSettings;                    
                    // Sets clientRemotePath, batname and Reg_Filename, which the launcher update,
                    // the client update and startexe rely on.
                    LoadPathDetails();
                    string straccesskey = membersettings.S3accessKey;
                    string strsecretkey = membersettings.S3secretKey;
                    string strbucketname = membersettings.S3bucketName;
                    // Version.json is downloaded into the working directory. The installed copy in
                    // InstallationPath is replaced only after a successful client update.
                    remotefile = membersettings.RemoteFilePath + @"Version.json";
                    localfile = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "Version.json");
                    WriteLog("LauncherProcess", "step 2:", "versionFilePath :" + localfile);
                    consoleUI.LogMessage("Downloading version.json..");
                    WriteLog("LauncherProcess", "step 2:", "DownloadVersionFile From :" + MemberjsonData.SourceType);
                    if (System.IO.File.Exists(localfile))
                    {
                        System.IO.File.Delete(localfile);
                    }
                    
                    // The source choice still follows Config.json's SourceType, while a failover
                    // here is recorded in MemberConfig.json. All later downloads follow
                    // MemberjsonData.SourceType. The two-argument S3DownloadFile used here takes
                    // its credentials from Config.json.
                    switch (jsonData.SourceType)
                    {

                        case "SFTP":
                            connected = SFTPConnect();
                            consoleUI.LogMessage("SFTP Connect.. " + connected.ToString());
                            if (connected)
                            {
                                await DownloadFileAsync(sftp, remotefile, localfile);
                            }
                            else
                            {
                                await S3DownloadFile(remotefile, localfile);
                                if (S3connectFlag)
                                {
                                    MemberjsonData.SourceType = "S3";
                                    var json = JsonConvert.SerializeObject(MemberjsonData);
                                    System.IO.File.WriteAllText("MemberConfig.json", json);
                                    WriteLog("DownloadMember", "DownloadMember", "S3 connected");
                                }
                            }
                            break;
                        case "S3":
                            await S3DownloadFile(remotefile, localfile);
                            if (!S3connectFlag)
                            {
                                connected = SFTPConnect();
                                consoleUI.LogMessage("SFTP Connect.. " + connected.ToString());
                                if (connected)
                                {
                                    await DownloadFileAsync(sftp, remotefile, localfile);
                                    if (SFTPconnectFlag)
                                    {
                                        MemberjsonData.SourceType = "SFTP";
                                        var json = JsonConvert.SerializeObject(MemberjsonData);
                                        System.IO.File.WriteAllText("MemberConfig.json", json);
                                        WriteLog("DownloadMember", "DownloadMember", "SFTP connected");
                                    }
                                }
                            }
                            break;
                    }

                    if (System.IO.File.Exists(localfile))
                    {
                        // Parsing the downloaded file refreshes remote_exeupdateflag and, when the
                        // launcher flag is "Y", remote_launcherversion, overwriting the values
                        // taken from the installed file.
                        string remoteversion = GetRemoteVersion(localfile);
                        // GetRemoteVersion returns an empty string, not null, for an empty file or
                        // an unmatched type, so this check passes in those cases. The
                        // IsNullOrEmpty tests below stop an empty version from triggering an
                        // update.
                        if (remoteversion != null && exeversion != null)
                        {
                            var updateflag = false;
                            WriteLog("GetRemoteversion", "step 3:", "remote_launcherversion :" + remote_launcherversion + "Exe_remoterversion :" + remoteversion);
                            // compareversion reports any difference. A remote launcher older than
                            // the local one therefore also triggers the launcher download.
                            if (!string.IsNullOrEmpty(remote_launcherversion) && !string.IsNullOrEmpty(Local_launcherversion))
                            {
                                updateflag = compareversion(remote_launcherversion, Local_launcherversion);
                            }                            
                            if (updateflag)
                            {
                                WriteLog("GetRemoteversion", "step 4:", "LauncherDownload start:");
                                // Because InstallationPath ends with a backslash, this is the
                                // NewLauncher subfolder of the install folder.
                                if (!System.IO.Directory.Exists(InstallationPath + "NewLauncher"))
                                {
                                    System.IO.Directory.CreateDirectory(InstallationPath + "NewLauncher");
                                }
                                string localFilePath = InstallationPath + "NewLauncher\\Launcher.zip";
                                string remotelauncherpath = MemberjsonData.LoginSettings.RemoteFilePath + MemberjsonData.PathSettings.Launcher + "Launcher.zip";
                                if (MemberjsonData.SourceType == "SFTP")
                                {
                                    await DownloadFileAsync(sftp, remotelauncherpath, localFilePath);
                                }
                                else
                                {
                                    await S3DownloadFile(remotelauncherpath, localFilePath, straccesskey, strsecretkey, strbucketname);
                                }
                                if (System.IO.File.Exists(localFilePath))
                                {
                                    // The launcher zip is extracted beside itself in NewLauncher,
                                    // then batname is started without waiting. This process
                                    // carries on with the remaining steps.
                                    UnzipBinaries(localFilePath);
                                    WriteLog("GetRemoteversion", "step 5:", "LauncherDownloaded successfully");
                                    System.Diagnostics.Process.Start(InstallationPath + batname);

                                }
                            }


                            // mastercheck creates any missing data folders and reports whether
                            // Masters.zip is absent or older than today. ErrorCodes, BhavCopy and
                            // Misc are refreshed only together with Masters, inside this branch.
                            if (mastercheck())
                            {
                                consoleUI.LogMessage("Checking for masters file update..");
                                string remotemasterpath = membersettings.RemoteFilePath + MemberjsonData.PathSettings.Masters + "Masters.zip";
                                // Masterpath has no trailing separator, hence the explicit
                                // backslash. The same applies to the ErrorCodes and BhavCopy paths
                                // below.
                                string localmasterpath = Masterpath + "\\Masters.zip";
                                if (System.IO.File.Exists(localmasterpath))
                                {
                                    System.IO.File.Delete(localmasterpath);
                                }
                                // Any SourceType other than SFTP or S3 downloads nothing here, and
                                // the existence check below then skips extraction.
                                if (MemberjsonData.SourceType == "SFTP")
                                {
                                    consoleUI.LogMessage("Master Files Downloading start");
                                    await DownloadFileAsync(sftp, remotemasterpath, localmasterpath);
                                }
                                else if (MemberjsonData.SourceType == "S3")
                                {
                                    consoleUI.LogMessage("Master Files Downloading started..");
                                    await S3DownloadFile(remotemasterpath, localmasterpath, straccesskey, strsecretkey, strbucketname);
                                    WriteLog("Launcher process", "step 7:", "Master Files Downloaded");
                                }
                                if (System.IO.File.Exists(localmasterpath))
                                {
                                    WriteLog("Launcher process", "step 7:", "Master Files Downloaded.");
                                    WriteLog("Launcher process", "step 8:", "Unzip Master files Started...");
                                    consoleUI.LogMessage("Unzip Master files Started");
                                    // Extraction writes into the folder that holds the zip and
                                    // overwrites files of the same name.
                                    UnzipBinaries(localmasterpath);

                                    WriteLog("Launcher process", "step 9:", "Unzip Master files End");
                                    consoleUI.LogMessage("Unzip Master files End");
                                    //ErrorCodes
                                    string remoteErrorcodepath = membersettings.RemoteFilePath + MemberjsonData.PathSettings.ErrorCodes + "ErrorCodes.zip";

                                    string localErrorcodepath = ErrorCodespath + "\\ErrorCodes.zip";
                                    if (System.IO.File.Exists(localErrorcodepath))
                                    {
                                        System.IO.File.Delete(localErrorcodepath);
                                    }
                                    if (MemberjsonData.SourceType == "SFTP")
                                    {
                                        consoleUI.LogMessage("ErrorCodes Files Downloading start");
                                        await DownloadFileAsync(sftp, remoteErrorcodepath, localErrorcodepath);
                                        WriteLog("Launcher process", "step 7:", "ErrorCodes Files Downloaded.");
                                    }
                                    else if (MemberjsonData.SourceType == "S3")
                                    {
                                        consoleUI.LogMessage("ErrorCodes Files Downloading started..");
                                        await S3DownloadFile(remoteErrorcodepath, localErrorcodepath, straccesskey, strsecretkey, strbucketname);
                                        WriteLog("Launcher process", "step 7:", "ErrorCodes Files Downloaded");
                                        consoleUI.LogMessage("ErrorCodes Files Download completed.");
                                    }
                                    if (System.IO.File.Exists(localErrorcodepath))
                                    {
                                        WriteLog("Launcher process", "step 8:", "Unzip ErrorCodes files Started...");
                                        consoleUI.LogMessage("Unzip ErrorCodes files Started");
                                        UnzipBinaries(localErrorcodepath);

                                        WriteLog("Launcher process", "step 9:", "Unzip ErrorCodes files End");
                                        consoleUI.LogMessage("Unzip ErrorCodes files End");
                                    }
                                    //BhavCopy
                                    string remoteBhavCopypath = membersettings.RemoteFilePath + MemberjsonData.PathSettings.BhavCopy + "BhavCopy.zip";

                                    string localBhavCopypath = BhavCopypath + "\\BhavCopy.zip";
                                    if (System.IO.File.Exists(localBhavCopypath))
                                    {
                                        System.IO.File.Delete(localBhavCopypath);
                                    }
                                    if (MemberjsonData.SourceType == "SFTP")
                                    {
                                        consoleUI.LogMessage("BhavCopy Files Downloading start");
                                        await DownloadFileAsync(sftp, remoteBhavCopypath, localBhavCopypath);
                                        WriteLog("Launcher process", "step 7:", "BhavCopy Files Downloaded.");
                                    }
                                    else if (MemberjsonData.SourceType == "S3")
                                    {
                                        consoleUI.LogMessage("BhavCopy Files Downloading started..");
                                        await S3DownloadFile(remoteBhavCopypath, localBhavCopypath, straccesskey, strsecretkey, strbucketname);
                                        WriteLog("Launcher process", "step 7:", "BhavCopy Files Downloaded");
                                        consoleUI.LogMessage("BhavCopy Files Download completed.");
                                    }
                                    if (System.IO.File.Exists(localBhavCopypath))
                                    {
                                        WriteLog("Launcher process", "step 8:", "Unzip BhavCopy files Started...");
                                        consoleUI.LogMessage("Unzip BhavCopy files Started");
                                        UnzipBinaries(localBhavCopypath);

                                        WriteLog("Launcher process", "step 9:", "Unzip BhavCopy files End");
                                        consoleUI.LogMessage("Unzip BhavCopy files End");
                                    }
                                    // Misc Files
                                    string remoteMiscpath = membersettings.RemoteFilePath + MemberjsonData.PathSettings.Misc + "Misc.zip";

                                    // Misc.zip lands in the install folder itself, so its entries
                                    // extract over the install root rather than into a subfolder.
                                    string localMiscpath = System.IO.Path.Combine(InstallationPath, "Misc.zip");
                                    if (System.IO.File.Exists(localMiscpath))
                                    {
                                        System.IO.File.Delete(localMiscpath);
                                    }
                                    if (MemberjsonData.SourceType == "SFTP")
                                    {
                                        consoleUI.LogMessage("Misc Files Downloading start");
                                        await DownloadFileAsync(sftp, remoteMiscpath, localMiscpath);
                                        WriteLog("Launcher process", "step 7:", "Misc Files Downloaded.");
                                    }
                                    else if (MemberjsonData.SourceType == "S3")
                                    {
                                        consoleUI.LogMessage("Misc Files Downloading started..");
                                        await S3DownloadFile(remoteMiscpath, localMiscpath, straccesskey, strsecretkey, strbucketname);
                                        WriteLog("Launcher process", "step 7:", "Misc Files Downloaded");
                                        consoleUI.LogMessage("Misc Files Download completed.");
                                    }
                                    if (System.IO.File.Exists(localMiscpath))
                                    {
                                        WriteLog("Launcher process", "step 8:", "Unzip Misc files Started...");
                                        consoleUI.LogMessage("Unzip Misc files Started");
                                        UnzipBinaries(localMiscpath);

                                        WriteLog("Launcher process", "step 9:", "Unzip Misc files End");
                                        consoleUI.LogMessage("Unzip Misc files End");
                                    }
                                }
                                else
                                {
                                    consoleUI.LogMessage("Masters already Downloaded, launching.." + exename);
                                    WriteLog("LauncherProcess", "LauncherProcess", "Masters already Downloaded");
                                }
                            }
                            var exeupdateflag = false;
                            // exeversion comes from the installed Version.json read in
                            // GetVersionDetails. Either version being empty means no client
                            // update.
                            if (!string.IsNullOrEmpty(remoteversion) && !string.IsNullOrEmpty(exeversion))
                            {
                                exeupdateflag = compareversion(remoteversion, exeversion);
                            }
                            WriteLog("Launcher process", "step 10:", "Exe Version Need to update :" + exeupdateflag.ToString());
                            consoleUI.LogMessage("Higher version Application is Available  :" + exeupdateflag.ToString());
                            // An update needs both a version difference and an update flag of "Y".
                            // ToUpper also accepts "y". The user can still decline in the dialog
                            // below.
                            if (exeupdateflag && remote_exeupdateflag.ToUpper() == "Y")// For Enable and Disable exe Update
                            {
                                if (MessageBox.Show("Do you want to update latest Application?", "Confirmation",
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    // Joined without separators, so RemoteFilePath "root/", folder
                                    // "tws/" and zip "App.zip" give "root/tws/App.zip". The folder
                                    // comes from LoadPathDetails and the zip name from
                                    // LoadRegExeVersion.
                                    string zippath =membersettings.RemoteFilePath + clientRemotePath + clientZipName;
                                    string localpath = System.IO.Path.Combine(InstallationPath, clientZipName);
                                    if (System.IO.File.Exists(localpath))
                                    {
                                        System.IO.File.Delete(localpath);
                                    }
                                    WriteLog("Launcher process", "step 14:", "Downloading at Local path,zip path" + localpath +"," + zippath);
                                    var exezipdown = false;
                                    if (MemberjsonData.SourceType == "SFTP")
                                    {
                                        // Only the SFTP result is logged. In both cases success is
                                        // decided by the existence check below.
                                        exezipdown = await DownloadFileAsync(sftp, zippath, localpath);
                                        WriteLog("Launcher process", "step 14:", "Downloading exe :" + exezipdown.ToString());
                                    }
                                    else
                                    {
                                        await S3DownloadFile(zippath, localpath, straccesskey, strsecretkey, strbucketname);
                                    }
                                    if (System.IO.File.Exists(localpath))
                                    {

                                        WriteLog("Launcher process", "step 14:", "Downloading latest exe zip end");
                                        consoleUI.LogMessage("Creating backup..");
                                        WriteLog("Launcher process", "step 11:", "Creating Backup Files started...");
                                        consoleUI.LogMessage("Creating Backup Files Processing...");
                                        // Backs up only the installed files that the new zip will
                                        // replace, into the Backup folder. The zip is extracted
                                        // only when that backup reports success.
                                        bool backupfilesuccess = CreateexebackupFiles(InstallationPath, backuppath, localpath);
                                        if (backupfilesuccess)
                                        {
                                            WriteLog("Launcher process", "step 12:", "Create Backup Files Completed..");
                                            consoleUI.LogMessage("Creating Backup Files Done.");
                                            consoleUI.LogMessage("Updating.. " + clientZipName);                                           
                                            WriteLog("Launcher process", "step 15:", "Unzip latest exe Started");
                                            consoleUI.LogMessage("Unzip latest exe Started..");
                                            // The zip sits in the install folder, so extraction
                                            // overwrites the installed client files in place.
                                            UnzipBinaries(System.IO.Path.Combine(InstallationPath, clientZipName));
                                            // The downloaded Version.json replaces the installed
                                            // one only after extraction, so the next run sees the
                                            // new version as local.
                                            System.IO.File.Copy(localfile, System.IO.Path.Combine(InstallationPath, "Version.json"), true);
                                            consoleUI.LogMessage("Unzip latest exe successfully done..");
                                            WriteLog("Launcher process", "step 16:", "Successfully Launching :" + exename);
                                        }
                                        else
                                        {
                                            consoleUI.LogMessage("Issue in backup creation ..");
                                            WriteLog("LauncherProcess", "LauncherProcess", "Issue in backup creation..");
                                        }
                                        
                                        
                                    }
                                    else
                                    {
                                        consoleUI.LogMessage("Latest EXE Zip is not available on server" + exename);
                                        WriteLog("LauncherProcess", "LauncherProcess", "Latest EXE Zip is not available on server");
                                    }
                                }
                                else
                                {
                                    WriteLog("LauncherProcess", "LauncherProcess", "User skipped the update exe ..");
                                }
                            }
                            else
                            {
                                WriteLog("LauncherProcess", "LauncherProcess", "local and remote are same version ..");
                            }
                            // The client is started whatever the outcome of the update steps
                            // above.
                            startexe();
                        }
                        else
                        {
                            consoleUI.LogMessage("version details not proper");
                            WriteLog("LauncherProcess", "LauncherProcess", "version details not proper");
                            // Version.json arrived but yielded no usable versions. The user is
                            // told, and the installed client is still started.
                            MessageBox.Show("Something went wrong.Contact Administrator.");
                            consoleUI.Dispose();
                            startexe();
                        }
                    }
                    else
                    {
                        // Version.json could not be fetched from either source. The installed
                        // client is started as it is.
                        consoleUI.LogMessage("version file not able to download");
                        WriteLog("LauncherProcess", "LauncherProcess", "version not able to download");
                        MessageBox.Show("Something went wrong.Contact Administrator.");
                        consoleUI.Dispose();
                        startexe();
                    }


                }
                catch (Exception ex)
                {
                    WriteLog("LauncherProcess", "LauncherProcess", "exception :" + ex.ToString());
                    // Any exception in the update phases asks whether to start the existing
                    // client. Declining closes the console window and ends without launching.
                    if (MessageBox.Show(" Something went wrong,Do you want to start existing application?", "Confirmation",
                                                    MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        consoleUI.LogMessage("Something went wrong.Contact Administrator." + ex);
                        WriteLog("LauncherProcess", "LauncherProcess", ex.Message);
                        startexe();
                    }
                    else
                    {
                        consoleUI.Dispose();
                    }
                }
                
            }
            else
            {
                // This is also the path taken when MemberName is empty or MemberConfig.json failed
                // to parse.
                consoleUI.LogMessage("Member Config not able to download");
                WriteLog("LauncherProcess", "LauncherProcess", "Member Config not able to download properly");
                consoleUI.Dispose();
                startexe();
            }
        }
        /// <summary>
        /// Moves every .dat file from the second folder (masterpath) into the first (errocodepath),
        /// replacing files with the same name. The destination comes first in the parameter list.
        /// Both folders must already exist; otherwise nothing happens. A failure is only logged,
        /// and files moved before it stay moved.
        /// </summary>
        public static void MoveErrroCodefiles(string errocodepath, string masterpath)
        {
            try
            {
                string sourceDirPath = masterpath;
                string destinationDirPath = errocodepath;
                if (System.IO.Directory.Exists(sourceDirPath) && System.IO.Directory.Exists(destinationDirPath))
                {
                    var directory = new DirectoryInfo(sourceDirPath);
                    foreach (FileInfo file in directory.GetFiles("*.dat"))
                    {
                        string destFilePath = System.IO.Path.Combine(destinationDirPath, file.Name);
                        // FileInfo.MoveTo with a path alone fails when the target exists, so the
                        // old file is deleted first.
                        if (System.IO.File.Exists(destFilePath))
                        {
                            System.IO.File.Delete(destFilePath);
                            file.MoveTo(destFilePath);
                        }
                        else
                        {
                            file.MoveTo(destFilePath);
                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("MoveErrroCodefiles", "MoveErrroCodefiles", ex.Message);
            }
        }
        /// <summary>
        /// Imports the member's .reg file silently, then starts the client elevated. It is called
        /// from the success path and from many failure paths. exeStarted becomes true only after a
        /// real start, so a call that found no executable leaves later calls free to try again.
        /// </summary>
        public static  void startexe(bool retry = true)
        {
            // Several failure paths end here in one run; the client is started once.
            if (exeStarted)
            {
                return;
            }
            try
            {
                
                consoleUI.LogMessage("Reg key updating.." + exename);
                if (System.IO.File.Exists(InstallationPath + Reg_Filename))
                {
                    // regedit with /S imports the file without a confirmation dialog. This thread
                    // waits for it to exit, so the registry is updated before the client starts.
                    Process ps = Process.Start("regedit.exe", "/S \"" + InstallationPath + Reg_Filename + "\"");
                    ps.StartInfo.Verb = "runas";
                    ps.StartInfo.UseShellExecute = true;
                    ps.WaitForExit();
                    // The exit code is only logged; the launch goes ahead either way.
                    if (ps.ExitCode == 0)
                    {
                        WriteLog("Startexe", "regeditProcess", Reg_Filename + " Executed Successfully");
                    }
                    else
                    {
                        WriteLog("Startexe", "regeditProcess", Reg_Filename + "not executed properly");
                    }
                }
                consoleUI.LogMessage("Successfully Launching :" + exename);
                Process p = new Process();
                p.StartInfo.FileName = System.IO.Path.Combine(InstallationPath, exename);
                // The "runas" verb with UseShellExecute asks Windows to start the client elevated.
                // Declining the elevation prompt throws, and the catch then retries once.
                p.StartInfo.Verb = "runas";
                p.StartInfo.UseShellExecute = true;
                WriteLog("Startexe", "Startexe", InstallationPath + exename);
                // If the executable is missing, nothing is started and no message is shown. The
                // console window is still closed.
                if (System.IO.File.Exists(System.IO.Path.Combine(InstallationPath, exename)))
                {
                    p.Start();
                    exeStarted = true;
                }
                consoleUI.Dispose();
            }
            catch (Exception ex)
            {
                WriteLog("Startexe", "Startexe", ex.Message);
                consoleUI.LogMessage("Something went wrong.Contact Administrator." + ex);
                // Exactly one retry is made. The second failure shows a message box instead of
                // recursing again.
                if (retry)
                {
                    startexe(false);
                }
                else
                {
                    MessageBox.Show("Something went wrong.Contact Administrator.");
                    consoleUI.Dispose();
                }
            }
        }
        /// <summary>
        /// Runs the blocking SFTP download on a thread-pool thread and returns its boolean result.
        /// Exceptions are caught, reported with a message box and turned into false. Most callers
        /// ignore the result and check whether the local file exists instead.
        /// </summary>
        private static async Task<bool> DownloadFileAsync(Chilkat.SFtp sftp, string remoteFilePath, string localFilePath)
        {
            try
            {
                return await Task.Run(() => sftp.DownloadFileByName(remoteFilePath, localFilePath));
            }
            catch (Exception ex)
            {
                WriteLog("SFTPDownload", "SFTPDownload", ex.Message);
                consoleUI.LogMessage("Something went wrong.Contact Administrator." + ex);
                System.Windows.Forms.MessageBox.Show("Due to endpoint connectivity failure, the latest files could not be downloaded."+"Something went wrong.Contact Administrator.");
                return false;
            }
        }
        /// <summary>
        /// Opens a fresh SFTP session in the shared sftp field, using the address, port and user
        /// from Config.json and the password decrypted by DecryptString. success is reassigned at
        /// each step, so the returned value is the result of InitializeSftp. Earlier step failures
        /// are only written to the console and the log.
        /// </summary>
        public static bool SFTPConnect()
        {
            LoginSettings config = jsonData.LoginSettings;
            bool success = false;
            sftp = new Chilkat.SFtp();
            // 600000 milliseconds is ten minutes, for both the connect and the idle timeout.
            sftp.ConnectTimeoutMs = 600000;
            sftp.IdleTimeoutMs = 600000;
            string ipaddress = config.IpAddress;
            int portno = config.port;
            string uname = config.Username;
            // DecryptString throws on text that is not Base64 or was not encrypted with the
            // matching key. That exception reaches the caller's catch.
            string pwd = DecryptString(config.Password);
                success = sftp.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER");

                success = sftp.Connect(ipaddress, portno);
            if (success != true)
            {
                Console.WriteLine(sftp.LastErrorText);
                
                WriteLog("LauncherProcess", "SFTP Login :", "error :" + sftp.LastErrorText);
                success = false;
            }
            success = sftp.AuthenticatePw(uname, pwd);
            if (success != true)
            {
                Console.WriteLine(sftp.LastErrorText);
                success = false;
            }
            success = sftp.InitializeSftp();
            if (success != true)
            {
                Console.WriteLine(sftp.LastErrorText);
                success = false;
            }
            WriteLog("LauncherProcess", "SFTP Login 2:", "success :" + success.ToString());
            return success;
        }
        /// <summary>
        /// Parses a Version.json, either the installed or the downloaded one, and returns the
        /// version for the current LauncherType. It also sets remote_exeupdateflag for that type.
        /// It returns an empty string for an empty file or an unmatched type, and throws when the
        /// file is missing.
        /// </summary>
        public static string GetRemoteVersion(string versionpath)
        {
            string contents = System.IO.File.ReadAllText(versionpath);
            WriteLog("LauncherProcess", "GetRemoteVersion", "versionpath :" + versionpath);
            string remoteversion = "";
            if (contents != "")
            {
                RALNEBEXAgent.VersionData ver = Newtonsoft.Json.JsonConvert.DeserializeObject<RALNEBEXAgent.VersionData>(contents);
                if (jsonData.LauncherType == "DIET")
                {
                    remoteversion = ver.Diet.version;
                    remote_exeupdateflag = ver.Diet.updateflag;
                }
                else if (jsonData.LauncherType == "TWS")
                {
                    remoteversion = ver.TWS.version;
                    remote_exeupdateflag = ver.TWS.updateflag;
                }
                else if (jsonData.LauncherType == "CNT")
                {
                    remoteversion = ver.CNT.version;
                    remote_exeupdateflag = ver.CNT.updateflag;
                }
                else if (jsonData.LauncherType == "ADMIN")
                {
                    remoteversion = ver.Admin.version;
                    remote_exeupdateflag = ver.Admin.updateflag;
                }

                // When the launcher flag is not "Y", remote_launcherversion keeps its previous
                // value, which may come from the installed Version.json read earlier.
                if (ver.Launcher.updateflag == "Y")
                {
                    remote_launcherversion = ver.Launcher.version;
                    
                }
            }
            return remoteversion;
        }
        
        public static void RunInteractive(ServiceBase[] servicesToRun)
        {
        }
        public static bool compareversion(string remoteversion, string localversion)
        {
            bool flag = false;
            WriteLog("Launcher process", "Comparing", "remoteversion  :" + remoteversion + ",localversion:" + localversion);
            int localversioncount = localversion.Count(C => C == '.');
            int remoteversioncount = remoteversion.Count(C => C == '.');
            if (localversioncount < 4 && remoteversioncount < 4)
            {
                Version remote = new Version(remoteversion);
                Version local = new Version(localversion);
                if (remote.CompareTo(local) != 0)
                {
                    flag = true;
                }

            }
            else
            {
                Version remote = new Version(remoteversion.Remove(remoteversion.LastIndexOf('.'), 1));
                Version local = new Version(localversion.Remove(localversion.LastIndexOf('.'), 1));
                if (remote.CompareTo(local) != 0)
                {
                    flag = true;
                }
            }
            return flag;
        }
        // Create a ZIP file for backup
        public static bool CreatebackupFiles(string installationpath, string backuppath)
        {
            bool backupresult = false;
            string installationfolder = jsonData.LauncherType;
            // The name suffix is dd_MM_yyyy plus an underscore and the zero-padded hour and
            // minute, so 9:05 gives a suffix ending "_0905". A second call within the same minute
            // therefore finds the existing file.
            string filename = DateTime.Now.ToString("dd_MM_yyyy") + "_" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00");

            if (installationpath.Contains("Masters"))
            {
                // For a Masters source only the date is used, giving one Masters backup per day.
                filename = DateTime.Now.ToString("dd_MM_yyyy");
                installationfolder = "Masters";
            }
            try
            {
                string zipFileName  = string.Format("{0}_{1}.zip", installationfolder, filename);
                string zipFilePath = System.IO.Path.Combine(backuppath, zipFileName);

                // Check if the file already exists
                if (System.IO.File.Exists(zipFilePath))
                {
                    WriteLog("Program.cs", "CreateZip", "Zip file for '{applicationName}' already exists at: {existingZipFilePath}. Skipping zip creation.");
                    return backupresult;
                }

                // Create the ZIP archive
                string[] files = System.IO.Directory.GetFiles(installationpath, "*", SearchOption.AllDirectories);
                using (var zipStream = new FileStream(zipFilePath, FileMode.Create))
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create))
                {
                    foreach (var file in files)
                    {
                        // Get the relative path for inclusion in the ZIP file
                        string relativePath = file.Substring(installationpath.Length);

                        // The tests match anywhere in the relative path and are case-sensitive.
                        // Any file whose name contains "zip", or a folder named like
                        // "LauncherData", is skipped as well.
                        if (relativePath.Contains("Backup") || relativePath.Contains("Masters") || relativePath.Contains("zip") || relativePath.Contains("Dumps") || relativePath.Contains("ChartLog") || relativePath.Contains("ErrorCodes") || relativePath.Contains("Launcher"))
                        {

                        }
                        else
                        {
                            consoleUI.LogMessage("Creating Backup of.." + relativePath);
                            var entry = archive.CreateEntry(relativePath, CompressionLevel.Optimal);
                            using (var fileStream = new FileStream(file, FileMode.Open))
                            using (var entryStream = entry.Open())
                            {
                                fileStream.CopyTo(entryStream);
                            }


                        }
                    }
                }
                backupresult = true;
                WriteLog("Program.cs", "CreateZip", $"Zip file created: {zipFilePath}");
                System.Console.WriteLine($"Zip file created: {backuppath}");
            }
            catch(Exception ex)
            {
                backupresult = false;
                consoleUI.LogMessage("Something went wrong.Contact Administrator." + ex);
                WriteLog("LauncherProcess", "LauncherProcess", ex.Message);
            }
            return backupresult;
        }

        /// <summary>
        /// Backs up only the installed files that the downloaded client zip at localpath will
        /// overwrite. It reads the entry names from that zip and copies each matching existing file
        /// into a backup zip in backuppath. Naming follows CreatebackupFiles, but FileMode.Create
        /// overwrites a backup from the same minute. It returns true even when no file matched and
        /// the archive is empty.
        /// </summary>
        public static bool CreateexebackupFiles(string installationpath, string backuppath, string localpath)
        {
            bool backupresult = false;
            string installationfolder = jsonData.LauncherType;
            string filename = DateTime.Now.ToString("dd_MM_yyyy") + "_" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00");

            if (installationpath.Contains("Masters"))
            {
                filename = DateTime.Now.ToString("dd_MM_yyyy");
                installationfolder = "Masters";
            }
            try
            {
                string zipFileName = string.Format("{0}_{1}.zip", installationfolder, filename);
                string zipFilePath = System.IO.Path.Combine(backuppath, zipFileName);
                string[] files = System.IO.Directory.GetFiles(installationpath, "*", SearchOption.AllDirectories);
                using (var zipStream = new FileStream(zipFilePath, FileMode.Create))
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create))
                using (var zip = new ZipInputStream(File.OpenRead(localpath)))
                {
                    ZipEntry entry;
                    while ((entry = zip.GetNextEntry()) != null)
                    {
                        if (!entry.IsDirectory)
                        {
                            string existingFilePath = System.IO.Path.Combine(installationpath, entry.Name);
                            // IsInsideFolder stops an entry name such as "..\x" from pulling in
                            // files from outside the install folder.
                            if (File.Exists(existingFilePath) && IsInsideFolder(installationpath, existingFilePath))
                            {
                                consoleUI.LogMessage("Backing up: " + entry.Name);
                                var zipEntry = archive.CreateEntry(entry.Name, CompressionLevel.Optimal);
                                // The backup entry keeps the original file's timestamp.
                                zipEntry.LastWriteTime = File.GetLastWriteTime(existingFilePath);
                                using (var existingFileStream = new FileStream(existingFilePath, FileMode.Open, FileAccess.Read))
                                using (var entryStream = zipEntry.Open())
                                {
                                    existingFileStream.CopyTo(entryStream);
                                }
                               
                            }                            
                        }
                    }
                }

                backupresult = true;
                WriteLog("Program.cs", "CreateZip", $"Zip file created: {zipFilePath}");
                System.Console.WriteLine($"Zip file created: {backuppath}");
            }
            catch (Exception ex)
            {
                backupresult = false;
                consoleUI.LogMessage("Something went wrong.Contact Administrator." + ex);
                WriteLog("LauncherProcess", "LauncherProcess", ex.Message);
            }
            return backupresult;
        }

        /// <summary>
        /// Extracts a zip into the folder that contains it, overwriting files of the same name and
        /// restoring each file's timestamp from its entry. Entries that would resolve outside that
        /// folder are skipped and logged. Errors are logged and swallowed, so callers cannot tell a
        /// partial extraction from a full one.
        /// </summary>
        public static void UnzipBinaries(string zipfilepath)
        {
            try
            {
                if (File.Exists(zipfilepath))
                {
                    string dirName = Path.GetDirectoryName(zipfilepath);
                    using (var zip = new ZipInputStream(File.OpenRead(zipfilepath)))
                    {

                        ZipEntry file; while ((file = zip.GetNextEntry()) != null)
                        {
                            if (file.IsFile)
                            {

                                DateTime datetime = file.DateTime;
                                if (file.Name != "") // dont create file is its is zip folder
                                {

                                    // create the file

                                    string CurrentfilePath = dirName + @"\" + file.Name;
                                    // GetFullPath resolves any ".." segments before the prefix
                                    // test, so an entry like "..\x.dll" is caught here.
                                    if (!IsInsideFolder(dirName, CurrentfilePath))
                                    {
                                        WriteLog("RALNEBEXAgent", "UnZipFile", "Entry skipped, outside extraction folder: " + file.Name);
                                        continue;
                                    }
                                    if (File.Exists(CurrentfilePath))
                                    {
                                        File.Delete(CurrentfilePath);
                                    }
                                    // Creates the parent folders of nested entries, which may have
                                    // no separate directory entry in the archive.
                                    Directory.CreateDirectory(Path.GetDirectoryName(CurrentfilePath));
                                    using (FileStream fwrite = File.Create(CurrentfilePath))
                                    {
                                        int count;
                                        // Reads the current entry's decompressed bytes in
                                        // 2048-byte chunks. Read returns 0 at the end of the
                                        // entry, which ends the loop.
                                        byte[] data = new byte[2048];
                                        while (true)
                                        {

                                            // read data from current file
                                            count = zip.Read(data, 0, data.Length);
                                            if (count <= 0) break;
                                            fwrite.Write(data, 0, count);

                                        }

                                        // The stream is closed before the timestamp is set, so no
                                        // later flush at disposal can overwrite the restored time.
                                        fwrite.Close();
                                        if (File.Exists(CurrentfilePath))
                                        {
                                            File.SetLastWriteTime(CurrentfilePath, datetime);
                                        }
                                    }
                                }

                            }
                            else if (file.IsDirectory)
                            {
                                // Directory entries are created even when they are empty, after
                                // the same containment test.
                                string _currentdir = dirName + @"\" + file.Name;
                                if (!IsInsideFolder(dirName, _currentdir))
                                {
                                    WriteLog("RALNEBEXAgent", "UnZipFile", "Entry skipped, outside extraction folder: " + file.Name);
                                    continue;
                                }
                                if (!Directory.Exists(_currentdir))
                                {
                                    Directory.CreateDirectory(_currentdir);
                                }
                            }
                        }
                        zip.Close();

                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("RALNEBEXAgent", "UnZipFile", ex.Message);
                consoleUI.LogMessage("Something went wrong.Contact Administrator." + ex);
            }

        }
        /// <summary>
        /// Compares full paths with a separator appended to the base, so a base of "C:\App" does
        /// not accept "C:\AppOld\x". The comparison ignores case, as Windows paths do.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string candidatePath)
        {
            string basePath = Path.GetFullPath(baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(candidatePath);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Decrypts Base64 text with AES, using a fixed key and IV turned into bytes with UTF-8.
        /// The key string must therefore encode to 16, 24 or 32 bytes and the IV to 16. Aes.Create
        /// defaults to CBC mode with PKCS7 padding, so the ciphertext must be produced with the
        /// same settings. Bad input surfaces as a FormatException or CryptographicException in the
        /// caller.
        /// </summary>
        public static string DecryptString(string cipherText)
        {
            string key = "YOUR_32_CHARACTER_AES_KEY_HERE!!"; // Same key used for encryption

            string iv = "IVIVIVIVIVIVIVIV";

            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = Encoding.UTF8.GetBytes(iv);

                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                using (StreamReader readerDecrypt = new StreamReader(csDecrypt))
                {
                    return readerDecrypt.ReadToEnd();
                }
            }
        }
        /// <summary>
        /// Creates the Masters, ErrorCodes, BhavCopy and Backup folders when missing, so the later
        /// downloads and backups have a target. It then decides whether Masters.zip needs fetching:
        /// true when the zip is absent or was last written before midnight today. An existing zip
        /// is extracted again on every call, whatever its age.
        /// </summary>
        public static bool mastercheck()
        {
            bool updateflag = false;
            if (!Directory.Exists(Masterpath))
            {
                Directory.CreateDirectory(Masterpath);
            }
            if (!Directory.Exists(ErrorCodespath))
            {
                Directory.CreateDirectory(ErrorCodespath);
            }
            if (!Directory.Exists(BhavCopypath))
            {
                Directory.CreateDirectory(BhavCopypath);
            }
            if (!Directory.Exists(backuppath))
            {
                Directory.CreateDirectory(backuppath);
            }
            string masterpathfile = Masterpath + "\\" + "Masters.zip";
            if (System.IO.File.Exists(masterpathfile))
            {
                var localfolder = new DirectoryInfo(Masterpath);
                var localfileinfo = localfolder.GetFiles("*Masters.zip*");
                // A zip written yesterday at 23:00 gives true; one written today at 00:10 gives
                // false. A freshly downloaded zip carries the download time, so it is not fetched
                // again until the next day.
                if (localfileinfo[0].LastWriteTime < DateTime.Today)
                {
                    updateflag = true;
                }
                UnzipBinaries(masterpathfile);
                
            }
            else
            {
                updateflag = true;
            }
            WriteLog("Launcher process", "step 7:", "Masterzip update" + updateflag.ToString());
            return updateflag;
        }
        /// <summary>
        /// Appends a three-line entry plus a spacer line to a daily file named Log plus ddMMyyyy,
        /// with a .txt extension, in a LauncherLogs folder under the current directory. The folder
        /// is created on first use. The file is opened and closed on every call, and each entry is
        /// prefixed with the time as HH:mm:ss.
        /// </summary>
        public static void WriteLog(string strPageName, string strFunctionName, string strErrorMessage)
        {
            string strpath = Directory.GetCurrentDirectory() + @"\" + "LauncherLogs";
            string strTime = DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00");
            string strdetails = strTime + ":" + "PAGE NAME :- " + strPageName + "\r\n FUNCTION NAME :- " + strFunctionName + "\r\n ERROR MESSAGE :- " + strErrorMessage;
            if (!Directory.Exists(strpath))
            {
                Directory.CreateDirectory(strpath);
            }
            if (!strpath.EndsWith(@"\"))
            {
                strpath += @"\";
            }

            string strFileName = "Log" + DateTime.Now.ToString("ddMMyyyy");
            StreamWriter log = new StreamWriter(strpath + strFileName + ".txt", true);
            log.WriteLine(strdetails);
            // A line of 80 spaces separates entries.
            log.WriteLine(new string(' ', 80));
            log.Close();
        }
        /// <summary>
        /// Downloads one object from the S3 bucket named in Config.json, with credentials decrypted
        /// from there, into localFilePath. The region is fixed to APSouth1. The outcome sets flags:
        /// a successful download, or an S3 error whose code does not mention "Proxy", counts as
        /// reached. A proxy error tries SFTP and clears S3connectFlag when that connects. Any other
        /// exception shows a message, starts the existing client and closes the console, yet the
        /// caller still continues afterwards.
        /// </summary>
        private static async Task S3DownloadFile(string objectKey, string localFilePath)
        {
            bool s3reached = false;
            bool sftpsuccess = false;
            string strexception = "";
            string accessKey = DecryptString(jsonData.LoginSettings.S3accessKey);
            string secretKey = DecryptString(jsonData.LoginSettings.S3secretKey);
            string bucketName = jsonData.LoginSettings.S3bucketName;
            IAmazonS3 s3Client = new AmazonS3Client(accessKey, secretKey, RegionEndpoint.APSouth1);
            
            try
            {
                var request = new GetObjectRequest
                {
                    BucketName = bucketName,
                    Key = objectKey
                };

                using (GetObjectResponse response = await s3Client.GetObjectAsync(request))
                {
                    using (System.IO.Stream responseStream = response.ResponseStream)
                    using (FileStream fileStream = File.Create(localFilePath))
                    {
                        await responseStream.CopyToAsync(fileStream);
                        Console.WriteLine($"File downloaded to: {localFilePath}");
                    }
                    s3reached = true;
                }
            }

            catch (Amazon.S3.AmazonS3Exception ex)
            {
                // A non-proxy S3 error, such as a missing key, means S3 answered. It counts as
                // reached, so no SFTP fallback and no launch are triggered, and the caller simply
                // finds no file.
                if (!ex.ErrorCode.Contains("Proxy"))
                {
                    s3reached = true;
                    strexception = ex.Message;
                    WriteLog("S3download", "S3bucket Path not exist", "bucketName:" + bucketName + " S3path :" + objectKey + ", " + strexception); 
                    consoleUI.LogMessage(" S3bucket Path not exist" + strexception);

                }
                else
                {
                    strexception = ex.Message;
                    WriteLog("S3download", "S3bucket Not Connecting", "bucketName:" + bucketName + " S3path :" + objectKey + ", " + strexception);
                    consoleUI.LogMessage("S3bucket not connecting." + strexception);
                    // Only a proxy-type error switches to SFTP. The session opened here is stored
                    // in the shared sftp field.
                    sftpsuccess = SFTPConnect();
                    if (sftpsuccess && S3connectFlag)
                    {
                        S3connectFlag = false;
                    }
                }
            }
            catch (AmazonServiceException awsex)
            {
                strexception = awsex.Message;
            }
            catch (Exception ex)
            {
                strexception = ex.Message;
            }
            finally
            {
                s3Client.Dispose();// may or may not be needed, can't hurt though
            }
            // Neither S3 nor the SFTP fallback got through. startexe's guard keeps this early
            // launch from being repeated by the caller's later startexe calls.
            if (!s3reached && !sftpsuccess)
            {
                WriteLog("S3download", "S3download",  strexception);
                consoleUI.LogMessage("Something went wrong.Contact Administrator." + strexception);
                System.Windows.Forms.MessageBox.Show("Due to endpoint connectivity failure, the latest files could not be downloaded." + "Something went wrong.Contact Administrator.");
                startexe();
                consoleUI.Dispose();
            }
        }
        /// <summary>
        /// Same flow as the overload above, but with the encrypted member credentials and bucket
        /// passed in and decrypted here. If any of the three is empty, nothing is downloaded and no
        /// message is shown; the caller then simply finds no file.
        /// </summary>
        private static async Task S3DownloadFile(string objectKey, string localFilePath, string accessKey, string secretKey, string bucketName)
        {
            bool s3reached = false;
            bool sftpsuccess = false;
            string strexception = "";
            if (!string.IsNullOrEmpty(accessKey) && !string.IsNullOrEmpty(secretKey) && !string.IsNullOrEmpty(bucketName))
            {
                string decryptedAccessKey = DecryptString(accessKey);
                string decryptedSecretKey = DecryptString(secretKey);

                IAmazonS3 s3Client = new AmazonS3Client(decryptedAccessKey, decryptedSecretKey, RegionEndpoint.APSouth1);
                try
                {
                    var request = new GetObjectRequest
                    {
                        BucketName = bucketName,
                        Key = objectKey
                    };

                    using (GetObjectResponse response = await s3Client.GetObjectAsync(request))
                    {
                        using (System.IO.Stream responseStream = response.ResponseStream)
                        using (FileStream fileStream = File.Create(localFilePath))
                        {
                            await responseStream.CopyToAsync(fileStream);
                            Console.WriteLine($"File downloaded to: {localFilePath}");
                        }
                        s3reached = true;
                    }
                }
                catch (Amazon.S3.AmazonS3Exception ex)
                {
                    if (!ex.ErrorCode.Contains("Proxy"))
                    {
                        s3reached = true;
                        strexception = ex.Message;
                        WriteLog("S3download", "S3bucket Path not exist", "bucketName:" + bucketName + " S3path :" + objectKey + ", " + strexception);
                        consoleUI.LogMessage(" S3bucket Path not exist" + strexception);

                    }
                    else
                    {
                        strexception = ex.Message;
                        WriteLog("S3download", "S3bucket Not Connecting", "bucketName:" + bucketName + " S3path :" + objectKey + ", " + strexception);
                        consoleUI.LogMessage("S3bucket not connecting." + strexception);
                        sftpsuccess = SFTPConnect();
                        if (sftpsuccess && S3connectFlag)
                        {
                            S3connectFlag = false;
                        }
                    }
                }
                catch (AmazonServiceException awsex)
                {
                    strexception = awsex.Message;                  
                }
                catch (Exception ex)
                {
                    strexception = ex.Message;                   
                }
                finally
                {
                    s3Client.Dispose();// may or may not be needed, can't hurt though
                }
                // Only a failure to reach both S3 and SFTP gets here. It starts the installed
                // client early, and the caller's later steps continue afterwards.
                if (!s3reached && !sftpsuccess)
                {
                    WriteLog("S3download", "S3download", strexception);
                    consoleUI.LogMessage("Something went wrong.Contact Administrator." + strexception);
                    System.Windows.Forms.MessageBox.Show("Due to endpoint connectivity failure, the latest files could not be downloaded." + "Something went wrong.Contact Administrator.");
                    startexe();
                    consoleUI.Dispose();
                }
            }
        }
    }
}
