/*
 * Sets up the v10x HD700 recorder control by reusing RecCtrlHD600v10x and changing the setup file
 * names, the data file handler and the log sources. CreateLogInformation lets the base class fill
 * m_LogInfoList first. It then adds one Telnet session whose output goes to Command.txt, then FTP
 * pulls of several device folders and single files under /proc. Entries are only added, never
 * removed, so the list ends with these items in the order written here.
 */
namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    using Lorvolin.Bus.AdminConsole.AcFileIO;
    using Lorvolin.Bus.AdminConsole.AcProtocol;
    using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

    /// <summary>
    /// The v10x control for a Hi. Tech. DigitalSuperdynamic rec.
    /// </summary>
    public class RecCtrlHD700v10x : RecCtrlHD600v10x
    {
        #region 初期化

        /// <summary>
        /// Defaulitじk.
        /// </summary>
        public RecCtrlHD700v10x()
        {
            // Same guard as the other controls: Dispose(true) runs only if the constructor fails
            // before this flag is set.
            bool isInitialized = false;  // Whether constructor is completed.

            try {
                // set value.
                this.m_CurSetupFileName = "hd700set.bin";
                this.m_NewSetupFileName = "hd700save.bin";

                isInitialized = true;
            } finally {
                if (false == isInitialized) {
                    this.Dispose(true);
                }
            }
        }
        #endregion

        #region ˆ[ —pƒƒ\ƒbƒ h
        /// <summary>
        /// DataFileCtrlを作成する.
        /// </summary>
        /// <returns>生成したDataFileCtrl</returns>
        protected override DataFileCtrl CreateDataFileControl()
        {

            // Gives the base class a DataFileCtrlHd700v10x in place of the HD600 handler.
            return new DataFileCtrlHd700v10x();
        }
        #endregion

        #region ƒƒOî•ñ
        /// <summary>
        /// Create log information.
        /// </summary>
        protected override void CreateLogInformation()
        {
            // Base entries come first; every entry below is added after them.
            base.CreateLogInformation();

            DeviceLogInfo lopLogInfo;  // log information.

            //** Head info. *****************************************************************
            //Command.txt
            TelnetUnixCommandInformation[] commandList = {
                                                new TelnetUnixCommandInformation("killall cv\r\n", 5000),
                                                new TelnetUnixCommandInformation("dmesg\r\n", 5000),
                                                new TelnetUnixCommandInformation("ps -alx\r\n", 5000),
                                                new TelnetUnixCommandInformation("cv dump\r\n", 35000),
                                                new TelnetUnixCommandInformation("cd /mnt/patch/etc_files\r\n", 5000),
                                                new TelnetUnixCommandInformation("mv -f cv_dec.tgz cv_dec_old.tgz\r\n", 6000),
                                                new TelnetUnixCommandInformation("mv -f cv_enc1.tgz cv_enc1_old.tgz\r\n", 6000),
                                                new TelnetUnixCommandInformation("mv -f cv_enc2.tgz cv_enc2_old.tgz\r\n", 6000),
                                                new TelnetUnixCommandInformation("cv dec\r\n", 35000),
                                                new TelnetUnixCommandInformation("cv enc1\r\n", 35000),
                                                new TelnetUnixCommandInformation("cv enc2\r\n", 35000),
                                                new TelnetUnixCommandInformation("exit\r\n", 5000)
                                              };
            // The three mv lines use names relative to /mnt/patch/etc_files, so the cd entry has
            // to stay ahead of them in this array. Because mv -f is used, each current archive is
            // kept under an _old name and any earlier _old copy is replaced. Each command carries
            // its own number: 35000 for the cv commands and 5000 or 6000 for the others. The final
            // exit closes the session.
            lopLogInfo = new LogInfoTelnet(
                ProtocolTelnet.OptionCharset.Ascii,                         // optionCharsetOnOff
                commandList,                                                // commandList
                "Command.txt");                                             // dataFileName
            m_LogInfoList.Add(lopLogInfo);

            // The same root value is passed to every FTP entry below, so changing it here moves
            // them all.
            string rootOfftpFolder = string.Empty;
            // Each folder entry takes a remote directory and a short name such as mntPatch. Some
            // paths end in a slash and some do not, and each is passed exactly as written.
            lopLogInfo = new LogInfoFtp(
                                        LogInfoFtp.UnitTypes.Folder,
                                        rootOfftpFolder,
                                        "/mnt/patch/", 
                                        "mntPatch");
            m_LogInfoList.Add(lopLogInfo);  

            lopLogInfo = new LogInfoFtp(
                                        LogInfoFtp.UnitTypes.Folder,
                                        rootOfftpFolder,
                                        "/mnt/setup/", 
                                        "mntSetup");
            m_LogInfoList.Add(lopLogInfo);  

            // /var/log/ is collected under the short name varLog.
            lopLogInfo = new LogInfoFtp(
                                        LogInfoFtp.UnitTypes.Folder,
                                        rootOfftpFolder,
                                        "/var/log/", 
                                        "varLog");
            m_LogInfoList.Add(lopLogInfo);  

            lopLogInfo = new LogInfoFtp(
                                        LogInfoFtp.UnitTypes.Folder,
                                        rootOfftpFolder,
                                        "/var/pflog", 
                                        "varPflog");
            m_LogInfoList.Add(lopLogInfo);  

            lopLogInfo = new LogInfoFtp(
                                        LogInfoFtp.UnitTypes.Folder,
                                        rootOfftpFolder,
                                        "/tmp/decdata", 
                                        "tmpDecdata");
            m_LogInfoList.Add(lopLogInfo);  

            // File entries take one more argument than folder entries: here the remote directory
            // /proc, the file name fmx_svdmp and the short name proc.
            lopLogInfo = new LogInfoFtp(
                                        LogInfoFtp.UnitTypes.File,
                                        rootOfftpFolder,
                                        "/proc",
                                        "fmx_svdmp",
                                        "proc");
            m_LogInfoList.Add(lopLogInfo);  

            // /mnt/sram is collected as a folder under the short name mntSram.
            lopLogInfo = new LogInfoFtp(
                                        LogInfoFtp.UnitTypes.Folder,
                                        rootOfftpFolder,
                                        "/mnt/sram", 
                                        "mntSram");
            m_LogInfoList.Add(lopLogInfo);  

            // Adds two more file entries, for /proc/m4p and /proc/m4p_spl, which share the short
            // name proc with fmx_svdmp above.
            foreach (string m4pAndM4pSPLFileName in new string[] { "m4p", "m4p_spl" })
            {
                lopLogInfo = new LogInfoFtp(
                                            LogInfoFtp.UnitTypes.File,
                                            rootOfftpFolder,
                                            "/proc",
                                            m4pAndM4pSPLFileName,
                                            "proc");
                m_LogInfoList.Add(lopLogInfo);  
            }
        }
        #endregion

    }//End of Class
}//End of NameSpace
