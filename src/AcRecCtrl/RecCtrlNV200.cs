/*
 * Controls the NV200 recorder: firmware version-up, reading the running firmware version,
 * downloading setup data and choosing what to collect for logs. For a version-up, the update page
 * is fetched to read a key, the password is folded with it into a hex passphrase, and the upload
 * path and form fields go back through ref parameters. The reply is then checked for a success
 * phrase and a fixed wait covers the reboot. DownloadProperty stores connection settings on the
 * instance, downloads the setup file and converts it to text.
 */
namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Threading;
    using Lorvolin.Bus.AdminConsole.AcCommon;
    using Lorvolin.Bus.AdminConsole.AcProtocol;
    using Lorvolin.Bus.AdminConsole.AcForms;
    using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

    /// <summary>
    /// The control of NV200.
    /// </summary>
    public class RecCtrlNV200 : RecCtrl
    {
        #region プ ロ パ テ ィ

        /// <summary>
        /// Get a value whether it opens a ftp port.
        /// </summary>
        protected override bool NeedOpenFtpPort
        {
            // Always true for this model; the base class reads it when deciding whether to open
            // the FTP port.
            get { return true;}
        }

        /// <summary>
        /// Get the waiting time since a request to Rec to send data after data was sent. (ms)
        /// </summary>
        public override int WaitTimeExecuteAfterOpenFtpPort
        {
            // Fixed at 2000 ms on every call.
            get { return 2000; }
        }

        /// <summary>
        /// Get a value whether it uses uid specified in xxxSettingsParameter class.
        /// </summary>
        protected override bool UseStaticFtpPortOpenUID
        {
            // Always true, so the UID given in the settings parameter class is used.
            get { return true; }
        }
        #endregion

        #region 初期化
        /// <summary>
        /// Initialize Constructor
        /// </summary>
        public RecCtrlNV200()
        {
            bool isInitialized = false;  // Whether constructor is completed.

            try
            {
                // Appends a UID query parameter with a {0} placeholder to entries 1 and 2 of the
                // base CGI table. Whatever later formats these entries must pass the UID as the
                // first argument; for example x.cgi?A=1 becomes x.cgi?A=1&UID={0}.
                this.m_CgiNameTable[1] += "&UID={0}";
                this.m_CgiNameTable[2] += "&UID={0}";

                isInitialized = true;
            } 
            finally 
            {
                // Runs only when the table edits above fail, so a half-built object is disposed.
                if (false == isInitialized) {
                this.Dispose(true);
                }
            }
        }

        #endregion

        #region パ ー ブ リ ッ ク メ ソ ッ ド

        #region ファ ー ム ウ ェ アデータ設定

        /// <summary>
        /// Make version up infomation of system software.
        /// </summary>
        /// <param name="strUserName">The user.</param>
        /// <param name="strPassword">The password.</param>
        /// <param name="strFirmDataFile">The full path top firmware file.</param>
        /// <param name="verUpCgiName">The path to upload for version-up.</param>
        /// <param name="httpContents">The array  of HttpContent.</param>
        /// <returns>Return code.</returns>
        protected override int CreateVersionUpInformationForSystem(
            string strUserName,
            string strPassword,
            string strFirmDataFile,
            ref string verUpCgiName,
            ref List<HttpContent> httpContents)
        {
            // Without an HTTP connection nothing can be fetched, so the method returns code
            // 5005/5049 and leaves both ref parameters unchanged.
            ProtocolHttp http = this.HttpProtocol;
            if (null == http) {
                return DeviceCtrl.MakeDllRetCode(5005, 5049);
            }

            // The update page is read first because a KEY field in its HTML supplies the key used
            // to build the passphrase.
            WebResult webRes = http.HttpGet("/cgi-bin/update.cgi", StdProtocolCommon.ResponseTypes.TextHtml);
            if (false == http.IsSuccess(webRes.StatusCode)) {
                // A failed request returns with the HTTP status code itself as the detail code.
                return DeviceCtrl.MakeDllRetCode(5005, webRes.StatusCode);
            }
            if (string.IsNullOrEmpty(webRes.ResponseString)) {
                return DeviceCtrl.MakeDllRetCode(5005, 5025);
            }

            //** Create passphrase. ********************************************************
            const string KEY_HEADER_FIELD = "name=\"KEY";
            const string KEY_HEADER_FIELD_VALUE = "value=\"";
            // get Key
            string key = string.Empty;
            // The key comes from the line containing name="KEY, matched ignoring case. That line
            // is cut out between the nearest line breaks. Then value=" is searched inside it, and
            // the text up to the next quote becomes the key.
            string html = webRes.ResponseString;
            int index = html.IndexOf(KEY_HEADER_FIELD, StringComparison.CurrentCultureIgnoreCase);
            if (0 < index) {
                string cKeyLine = string.Empty;
                // Of the next \n and \r after the match, the earlier one ends the line; with
                // neither, the last index of the text is used. For example, with \r at 40 and \n
                // at 41, the line ends at 40.
                int lineEndIndex1 = html.IndexOf("\n", index, StringComparison.CurrentCultureIgnoreCase);
                int lineEndIndex2 = html.IndexOf("\r", index, StringComparison.CurrentCultureIgnoreCase);
                int lineEndIndex;
                if (0 > lineEndIndex1 && 0 > lineEndIndex2) {
                    lineEndIndex = html.Length - 1;
                } else if (0 > lineEndIndex2 || (0 <= lineEndIndex1 && lineEndIndex1 < lineEndIndex2)) {
                    lineEndIndex = lineEndIndex1;
                } else {
                    lineEndIndex = lineEndIndex2;
                }
                if (0 >= lineEndIndex) {
                    return DeviceCtrl.MakeDllRetCode(5005, 5025);
                }
                // Of the last \n and \r at or before the match, the later one starts the line, or
                // 0 when there is none. The break character itself stays in the cut line, which
                // does not affect the value=" search.
                int lineBeginIndex1 = html.LastIndexOf("\n", index, StringComparison.CurrentCultureIgnoreCase);
                int lineBeginIndex2 = html.LastIndexOf("\r", index, StringComparison.CurrentCultureIgnoreCase);
                int lineBeginIndex;
                if (0 > lineBeginIndex1 && 0 > lineBeginIndex2) {
                    lineBeginIndex = 0;
                } else if (lineBeginIndex1 < lineBeginIndex2) {
                    lineBeginIndex = lineBeginIndex2;
                } else {
                    lineBeginIndex = lineBeginIndex1;
                }
                // For example, a line such as <input name="KEY" value="ab12"> yields the key ab12.
                cKeyLine = html.Substring(lineBeginIndex, lineEndIndex - lineBeginIndex);
                int keyBeginValue = cKeyLine.IndexOf(KEY_HEADER_FIELD_VALUE, StringComparison.CurrentCultureIgnoreCase);
                if (0 < keyBeginValue) {
                    keyBeginValue += KEY_HEADER_FIELD_VALUE.Length;
                    int keyEndIndex = cKeyLine.IndexOf("\"", keyBeginValue);
                    if (0 < keyEndIndex) {
                        key = cKeyLine.Substring(keyBeginValue, keyEndIndex - keyBeginValue);
                    }
                }
            }
            // When no key could be read, a fixed default key is used, so the loop below always has
            // a non-empty key to cycle through.
            if (true == string.IsNullOrEmpty(key)) {
                key = "<FIRMWARE_KEY_DEFAULT>";
            }

            // Each password character is XORed with the key character at the same position,
            // cycling through the key, and each result is written as at least two uppercase hex
            // digits. With key AB and password abc: 0x41^0x61=0x20, 0x42^0x62=0x20, then the key
            // wraps and 0x41^0x63=0x22, giving 202022. An empty password gives an empty
            // passphrase.
            string cryptPassPhrase = string.Empty;
            int keyLength = key.Length;
            int keyIndex = 0;
            for (int index2 = 0; index2 < strPassword.Length; index2++) {
                int cryptChar = key[keyIndex] ^ strPassword[index2];
                keyIndex++;
                cryptPassPhrase += string.Format("{0:X2}", cryptChar);
                if (keyIndex >= keyLength) {
                    keyIndex = 0;
                }
            }

            //** Create version up information. ********************************************
            verUpCgiName = "/update.cgi";
            // Replaces whatever list the caller passed in; the fields are added in the order
            // below.
            httpContents = new List<HttpContent>();

            string contentValueAuth = "AUTH";
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Value,         // contentType
                contentValueAuth,                       // cotentKey
                contentValueAuth,                       // contentValue;
                ProtocolHttp.EncryptType.None));        // encryptType
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Value,         // contentType
                "USER",                                 // cotentKey
                strUserName,                            // contentValue;
                ProtocolHttp.EncryptType.None));        // encryptType
            // PASSVIEW always carries this fixed mask, while the real passphrase goes in the PASS
            // field as hex.
            string viewPassPhrase = "****************"; 
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Value,         // contentType
                "PASSVIEW",                             // cotentKey
                viewPassPhrase,                         // contentValue;
                ProtocolHttp.EncryptType.None));        // encryptType
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Value,         // contentType
                "PASS",                                 // cotentKey
                cryptPassPhrase,                        // contentValue;
                ProtocolHttp.EncryptType.None));        // encryptType
            // FILE is the only file-type field: it carries the firmware file named by
            // strFirmDataFile, while every other field is a plain value.
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.File,          // contentType
                "FILE",                                 // cotentKey
                strFirmDataFile,                        // contentValue;
                ProtocolHttp.EncryptType.None));        // encryptType
            httpContents.Add(new HttpContent(
                ProtocolHttp.ContentType.Value,         // contentType
                "HTML",                                 // cotentKey
                "INIT",                                 // contentValue;
                ProtocolHttp.EncryptType.None));        // encryptType
            
            // On success both ref parameters hold the upload path and the complete field list.
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

        /// <summary>
        /// Verify whether the http response is success for version-up.
        /// Override if overriding when *Ctrl is not in common with the succeeding connection.
        /// </summary>
        /// <param name="strHttpRes">Http response.</param>
        /// <returns>Whether to succeed.</returns>
        protected override bool IsSuccessVersionUpSystemSoftware(string strHttpRes)
        {

            // A null or empty reply always counts as failure.
            if(true == (string.IsNullOrEmpty(strHttpRes)))
            {
                return false;
            }

            bool isSuccess;
            // Succeeds only when Write success. appears anywhere in the reply, matched with the
            // current culture and the case as written.
            if(0 > strHttpRes.IndexOf("Write success."))  
            {
                isSuccess = false;
            }
            else
            {
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// Waiting for the reboot of Rec.
        /// </summary>
        /// <returns>Whether to succeed.</returns>
        protected override int WaitForReboot()
        {
            // Blocks the calling thread for a fixed 300000 ms (five minutes) without polling the
            // device, then always reports success.
            Thread.Sleep(300000); 
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

        /// <summary>
        /// Extract system firmware version from http response.
        /// </summary>
        /// <param name="httpCgiResponse">Http Response</param>
        /// <param name="firmwareVersion">system firmware version</param>
        /// <returns>Whether to succeed.</returns>
        protected override bool GetCurrentFirmwareSystemVersion(string httpCgiResponse, ref string firmwareVersion)
        {

            // Returns false, leaving firmwareVersion unchanged, when the response is empty or any
            // of the three markers below is missing.
            if(true == (string.IsNullOrEmpty(httpCgiResponse)))
            {
                return false;
            }
            //version
            //Finding  "PROGRAM Ver."
            const string PROGRAM_VER = "PROGRAM Ver.";
            // The version is the text of the first <td class="cell2"> cell after PROGRAM Ver., up
            // to its closing </td>.
            int indexBegin = httpCgiResponse.IndexOf(PROGRAM_VER);
            if(0 > indexBegin)
            {
                return false;
            }
            indexBegin += PROGRAM_VER.Length;
            
            //Finding  "<td class="cell2">"
            const string CLOSE_FONT = "<td class=\"cell2\">";
            indexBegin = httpCgiResponse.IndexOf(CLOSE_FONT, indexBegin);
            if(0 > indexBegin)
            {
                return false;
            }
            indexBegin +=  CLOSE_FONT.Length;

            //Finding  "</td>"
            const string TAG_CLOSE_TD = "</td>";
            int indexEnd = httpCgiResponse.IndexOf(TAG_CLOSE_TD, indexBegin);
            if(0 > indexEnd)
            {
                return false;
            }

            string strTemp = httpCgiResponse.Substring(indexBegin, indexEnd-indexBegin);
            firmwareVersion = strTemp;

            // Cleans the cell text in steps: removes every Ver, then every capital V anywhere,
            // then line breaks, trims spaces, and finally turns / into _. For example, V1.23/04
            // followed by a newline becomes 1.23_04.
            strTemp = strTemp.Replace("Ver", "");
            firmwareVersion = strTemp;
            strTemp = strTemp.Replace("V", "");
            firmwareVersion = strTemp;
            strTemp = strTemp.Replace("\n", "");
            firmwareVersion = strTemp;
            strTemp = strTemp.Replace("\r", "");
            firmwareVersion = strTemp;
            strTemp = strTemp.Trim();
            firmwareVersion = strTemp;

            firmwareVersion = strTemp.Replace('/', '_');
            
            return true;
        }
        #endregion

        #region Infomation log stcgi download property.
        
        /// <summary>
        /// Download the property of Rec.
        /// </summary>
        /// <param name="iPAddr">IP-ADdress</param>
        /// <param name="httpPortNo">Http  port No</param>
        /// <param name="ftpPortNo">Ftp  port No</param>
        /// <param name="userName">User name</param>
        /// <param name="password">Password</param>
        /// <param name="rootSavePath">Root  savePath</param>
        /// <param name="fileName">File name</param>
        /// <param name="getInfo">The  getInfo</param>
        /// <returns>Return code</returns>
        public override int DownloadProperty(
            IPAddress iPAddr, 
            int httpPortNo, 
            int ftpPortNo, 
            string userName, 
            string password, 
            string rootSavePath, 
            ref string fileName,
            ref DeviceCtrl.StGetInfo getInfo)
        {

            int retCode;
            try {
                // Credentials and port numbers are stored in instance fields, replacing earlier
                // values, before the download runs.
                m_strAdminUserName = userName;
                m_strAdminPassword = password;
                m_nFtpPortNo = ftpPortNo;
                m_nHttpPortNo = httpPortNo;

                // The local name joins getInfo.name, the address text from ConvertIp and
                // getInfo.ver. For name NV200 and ver 1.00, it reads NV200_, then the address
                // text, then _v1.00.bin.
                string myFileName = string.Format("{0:s}_{1:s}_v{2:s}.bin",
                                                                    getInfo.name, 
                                                                    ConvertIp.ToString(iPAddr.GetAddressBytes()), 
                                                                    getInfo.ver);
                retCode = this.DownloadSetupFile(iPAddr, rootSavePath, myFileName);
                if (false == DeviceCtrl.IsSuccess(retCode)) {
                    // The failure code is thrown so the catch below returns that same code.
                    throw new AdminConsoleException(retCode);  
                }

                BinaryConvert pc = new BinaryConvert();
                string inFile = Path.Combine(rootSavePath, myFileName);
                string outFolder = Path.Combine(rootSavePath, "ViewingData");
                // Converts the downloaded file into text under a ViewingData folder in the same
                // root. The converter's result message is then mapped to the return code.
                pc.BinaryConvertText(
                    inFile,
                    outFolder,
                    0, 
                    -1);
                retCode = DeviceCtrl.BinaryConvertResultChange(pc.ResultMessage);

            } catch(AdminConsoleException ex) {
                Debug.WriteLine(ex.ToString());
                retCode = ex.ErrorCode;
            } catch(Exception ex) {
                Debug.WriteLine(ex.ToString());
                // Any other exception becomes code 5007/5002; nothing is rethrown, so the method
                // always returns a code.
                retCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }

            return retCode;
        }
        #endregion

        /// <summary>
        /// Create log information.
        /// </summary>
        protected override void CreateLogInformation()
        {
            // The base entries come first and the footer entries are added after them.
            base.CreateLogInformation();

            //** Footer info. *****************************************************************
            CreateLogInformationForFooter();
        }
        #endregion

        #region ˆ[ —pƒƒ\ƒbƒhŒQ 

        #region Create log information.

        //*** Create log information for footer. ***************************************************
        /// <summary>
        /// Create log information for footer.
        /// </summary>
        private void CreateLogInformationForFooter()
        {
            //Command.txt
            TelnetUnixCommandInformation[] commandList = {
                                                new TelnetUnixCommandInformation("killall cv\r\n", 5000),
                                                new TelnetUnixCommandInformation("dmesg\r\n", 5000),
                                                new TelnetUnixCommandInformation("ps -alx\r\n", 5000),
                                                new TelnetUnixCommandInformation("cv declog\r\n", 35000),
                                                new TelnetUnixCommandInformation("cv dump\r\n", 35000),
                                                new TelnetUnixCommandInformation("exit\r\n", 5000)
                                              };

            // Unlike the HD700 list, this one runs cv declog before cv dump and renames no
            // archives. The cv commands carry 35000 and the others 5000.
            DeviceLogInfo lopLogInfo = new LogInfoTelnet(
                ProtocolTelnet.OptionCharset.Ascii,                         // optionCharsetOnOff
                commandList,                                                // commandList
                "Command.txt");                                             // dataFileName
            m_LogInfoList.Add(lopLogInfo);

            //ftp
            string rootOfftpFolder = string.Empty;
            // All FTP entries share the same root value; folder entries pass the remote directory
            // and a short name.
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
                                        "/mnt/sram", 
                                        "mntSram");
            m_LogInfoList.Add(lopLogInfo);  

            lopLogInfo = new LogInfoFtp(
                                        LogInfoFtp.UnitTypes.Folder,
                                        rootOfftpFolder,
                                        "/tmp/decdata", 
                                        "tmpDecdata");
            m_LogInfoList.Add(lopLogInfo);  

            // The only single-file entry here: cv_dump_autoformaterr_onboot.log from /tmp, with
            // the short name tmp.
            lopLogInfo = new LogInfoFtp(
                                        LogInfoFtp.UnitTypes.File,
                                        rootOfftpFolder,
                                        "/tmp",
                                        "cv_dump_autoformaterr_onboot.log",
                                        "tmp");
            m_LogInfoList.Add(lopLogInfo);  

        }
        #endregion

        #endregion
    }
}
