/*
 * Adapts the shared ND200/ND300 recorder control to the ND300 by supplying its own CGI paths,
 * parsing labels, config file path and log folder, and by redefining reboot, serial-number lookup
 * and extension-unit firmware update. An extension update runs in this order: UpdateFirmwareExtend
 * asks CreateVersionUpInformationForExtend for the form fields, which in turn reads the installed
 * unit versions through GetCurrentFirmwareExtendVersion; the form is then posted and the method
 * waits for the restart. The IsSupportVersionUp overloads decide which update kinds and files are
 * accepted, using SystemVersionCanVersionUpExtendUnit as the lowest version that permits an
 * extension update. Every failure is reported as a DeviceCtrl.MakeDllRetCode value, and thrown
 * exceptions are turned back into such codes or into false.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

using Lorvolin.Bus.AdminConsole.AcApplicationCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using static Lorvolin.Bus.AdminConsole.AcCommon.SystemAdmin;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    public class RecCtrlND300 : RecCtrlND200300
    {
        /// <summary>
        /// Returns false for this model, so the base class is told that no FTP port has to be
        /// opened.
        /// </summary>
        protected override bool NeedOpenFtpPort
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The lowest system version that allows an extension-unit update, as set by DeviceCtrl.
        /// Both file-based IsSupportVersionUp overloads compare major and minor versions against
        /// it.
        /// </summary>
        public override String SystemVersionCanVersionUpExtendUnit
        {
            get
            {
                return DeviceCtrl.ND300SystemVersionCanVersionUpExtendUnit;
            }
        }

        /// <summary>
        /// The same CGI serves two purposes: a GET on it returns the EXT_VERSION line, and
        /// CreateVersionUpInformationForExtend posts the extension update form to it.
        /// </summary>
        public override String CGIGetCurrentDetailFirmwareVersion
        {
            get
            {
                return "/cgi-bin/ext-update.cgi";
            }
        }

        /// <summary>
        /// Label strings for this model that the base class looks for in device output: two for HDD
        /// capacity, then one each for disk size and operation mode.
        /// </summary>
        protected override String[] KeywordsHddCapacity
        {
            get
            {
                return new String[] 
                {
                    "Normal LV Size :",
                    "Event LV Size :"
                };
            }
        }

        protected override String[] KeywordsDiskSize
        {
            get
            {
                return new String[] 
                {
                    "Disk Size :"
                };
            }
        }

        protected override String[] KeywordsOperationMode
        {
            get
            {
                return new String[] 
                {
                    "Mode :"
                };
            }
        }

        /// <summary>
        /// Absolute path of the configuration file on the device.
        /// </summary>
        protected override String ConfigPathFileName
        {
            get
            {
                return "/data/USER_DATA/configinf.txt";
            }
        }

        /// <summary>
        /// The string that ends the wait for a response after the config file has been listed over
        /// telnet.
        /// </summary>
        protected override String TelnetCommandCatalogConfigFileWaitResponseBreakKeyword
        {
            get
            {
                return "$ ";
            }
        }

        #region Interface Process

        #region 本体情報を取得する
        /// <summary>
        /// Never contacts the device and leaves serialNo unchanged. It returns a fixed error code,
        /// so callers must treat serial lookup as unavailable for this model.
        /// </summary>
        public override int GetSerialNo(IPAddress ipAddr, int httpPortNo, String userName, String password, ref String serialNo)
        {
            int retCode;
            //なし
            retCode = DeviceCtrl.MakeDllRetCode(5018, 5011);
            return retCode;
        }
        #endregion

        #region 製品ファームウェアのバージョン(拡張機器)を取得する
        /// <summary>
        /// Reads the installed extension-unit versions from the EXT_VERSION line that the GET
        /// returns. Trace: the line EXT_VERSION = new Array("1.02","-","2.00"); is cut after the
        /// keyword at the first line break, stripped to 1.02,-,2.00 and split into three entries.
        /// An HTTP failure returns error 5016 carrying the HTTP status.
        /// </summary>
        public override int GetCurrentFirmwareExtendVersion(IPAddress ipAddr, int nHttpPortNo, String strUser, String strPass, ref String[] firmwareVersions)
        {
            ProtocolHttp cHttp = new ProtocolHttp(ipAddr, nHttpPortNo, strUser, strPass);
            String strVersion;
            WebResult webResult;
            int nIndex;
            int nPreNewLineIndex;
            int nPreCRIndex;
            String strSearch;

            webResult = cHttp.HttpGet(this.CGIGetCurrentDetailFirmwareVersion, StdProtocolCommon.ResponseTypes.String);
            if (false == cHttp.IsSuccess(webResult.StatusCode))
            {
                return DeviceCtrl.MakeDllRetCode(5016, webResult.StatusCode);
            }

            // If the response is empty, the method still returns success and firmwareVersions
            // keeps whatever the caller passed in.
            if (null != webResult.ResponseString && String.IsNullOrEmpty(webResult.ResponseString) == false)
            {
                strSearch = "EXT_VERSION";
                nIndex = webResult.ResponseString.IndexOf(strSearch, StringComparison.CurrentCultureIgnoreCase);
                if (0 >= nIndex)
                {
                    return DeviceCtrl.MakeDllRetCode(5027, 5025);
                }

                // Moves the index past the keyword, so the extracted text starts just after
                // EXT_VERSION.
                nIndex = strSearch.Length + nIndex;
                nPreNewLineIndex = webResult.ResponseString.IndexOf("\n", nIndex);
                nPreCRIndex = webResult.ResponseString.IndexOf("\r", nIndex);

                int nSrcFirstCheckIndex;
                // Picks the earlier of the first \n and the first \r after the keyword. The \r is
                // used only when it exists and comes before any \n, so both LF and CRLF line
                // endings end the value at the right place.
                if (nPreCRIndex < 0 || (0 <= nPreNewLineIndex && nPreNewLineIndex < nPreCRIndex))
                {
                    nSrcFirstCheckIndex = nPreNewLineIndex;
                }
                else
                {
                    nSrcFirstCheckIndex = nPreCRIndex;
                }
                strVersion = webResult.ResponseString.Substring(nIndex, (nSrcFirstCheckIndex - nIndex));
                System.Diagnostics.Debug.WriteLine(strVersion);

                // Removes the JavaScript array syntax (spaces, =, new, Array, brackets, semicolon,
                // quotes, whitespace) and leaves only the comma-separated values. The words are
                // removed wherever they occur, not only as whole tokens.
                strVersion = strVersion.Replace(" ", String.Empty);
                strVersion = strVersion.Replace("=", String.Empty);
                strVersion = strVersion.Replace("new", String.Empty);
                strVersion = strVersion.Replace("Array", String.Empty);
                strVersion = strVersion.Replace("(", String.Empty);
                strVersion = strVersion.Replace(")", String.Empty);
                strVersion = strVersion.Replace(";", String.Empty);
                strVersion = strVersion.Replace("\r", String.Empty);
                strVersion = strVersion.Replace("\n", String.Empty);
                strVersion = strVersion.Replace("\t", String.Empty);
                strVersion = strVersion.Replace("\"", String.Empty);
                strVersion = strVersion.Replace("'", String.Empty);

                firmwareVersions = strVersion.Split(new char[] { ',' });
            }

            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }
        #endregion

        #region 再起動を要求する
        /// <summary>
        /// Requests a reset through update.cgi with 60-second send and receive timeouts.
        /// </summary>
        public override int Reboot(IPAddress iPAddr, int httpPortNo, String userName, String password)
        {
            ProtocolHttp cHttp = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
            String url;
            WebResult webResult = null;

            cHttp.TimeoutSend = 60000;
            cHttp.TimeoutRecv = cHttp.TimeoutSend;

            url = "/cgi-bin/update.cgi?RESET=1";

            webResult = cHttp.HttpGet(url, StdProtocolCommon.ResponseTypes.String);
            if (false == cHttp.IsSuccess(webResult.StatusCode))
            {
                // Only 4xx and 5xx statuses count as failure. For example, 503 / 100 = 5 returns
                // error 5020 with that status, while any other non-success status falls through
                // and reports success.
                int nErrorType = webResult.StatusCode / 100;
                if (4 == nErrorType || 5 == nErrorType)
                {
                    return DeviceCtrl.MakeDllRetCode(5020, webResult.StatusCode);
                }
            }
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

        /// <summary>
        /// Blocks the calling thread for a fixed 270,000 ms and then always reports success. It
        /// does not poll the device.
        /// </summary>
        protected override int WaitForReboot()
        {
            Thread.Sleep(270000);  //4分30秒
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

        #endregion

        #region CreateLogInformation(タイトル情報を作成する)
        /// <summary>
        /// Keeps the base list of log entries and then adds the model's USER_DATA folder as an FTP
        /// folder entry, so it is collected together with the inherited ones.
        /// </summary>
        protected override void CreateLogInformation()
        {
            base.CreateLogInformation();

            //ログ情報ファイル名格納配列
            m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, "/user/ND300/USER_DATA/"));
        }
	    #endregion

        #region バージョンアップ情報を作成する(拡張対象機器用)
        /// <summary>
        /// Builds the multipart form for the extension update in this order: encrypted USER and
        /// PASS, the KEY literal, the EXTFILE firmware file, INSTALL, and then a pair of selection
        /// fields for each unit. It also rewrites extendUnitVersions into display labels. Any error
        /// code returns early, so on failure httpContents holds only the fields added so far.
        /// </summary>
        protected override int CreateVersionUpInformationForExtend(IPAddress iPAddr, int nHttpPortNo, String strUserName, String strPassword,
                                                                   String strFirmDataFile, ref String verUpCgiName, 
                                                                   ref List<HttpContent> httpContents, ref String[] extendUnitVersions)
        {
            int retCode;
            String strUserEncryptString = null;
            String strPassEncryptString = null;

            ProtocolHttp.ContentType nContentTypeIsText = ProtocolHttp.ContentType.Text;
            ProtocolHttp.ContentType nContentTypeIsFile = ProtocolHttp.ContentType.File;
            ProtocolHttp.EncryptType nEncryptTypeIsPlain = ProtocolHttp.EncryptType.Plain;

            verUpCgiName = "/cgi-bin/ext-update.cgi";
            httpContents = new List<HttpContent>();

            EncryptBCD encryptBCD = new EncryptBCD();

            strUserEncryptString = string.Empty;
            // The user name is encrypted with the same literal that is later sent in plain form as
            // KEY, with 32 passed as the length argument. The password at 244 follows the same
            // pattern.
            if (encryptBCD.Encrypt(strUserName, "123456", 32, ref strUserEncryptString) == false)
            {
                return DeviceCtrl.MakeDllRetCode(5027, 5046); //5046:ユーザ名の暗号化失敗
            }
            httpContents.Add(new HttpContent(nContentTypeIsText, "USER", strUserEncryptString, nEncryptTypeIsPlain));

            strPassEncryptString = string.Empty;
            if (encryptBCD.Encrypt(strPassword, "123456", 32, ref strPassEncryptString) == false)
            {
                return DeviceCtrl.MakeDllRetCode(5027, 5046); //5046:パスワードの暗号化失敗
            }
            httpContents.Add(new HttpContent(nContentTypeIsText, "PASS", strPassEncryptString, nEncryptTypeIsPlain));

            httpContents.Add(new HttpContent(nContentTypeIsText, "KEY", "123456", nEncryptTypeIsPlain));
            httpContents.Add(new HttpContent(nContentTypeIsFile, "EXTFILE", strFirmDataFile, nEncryptTypeIsPlain));

            String strInstall = "INSTALL";
            httpContents.Add(new HttpContent(nContentTypeIsText, strInstall, strInstall, nEncryptTypeIsPlain));

            // Reads the installed unit versions with the same credentials. The position of each
            // entry decides the field numbers assigned below.
            retCode = GetCurrentFirmwareExtendVersion(iPAddr, nHttpPortNo, strUserName, strPassword, ref extendUnitVersions);
            if (false == DeviceCtrl.IsSuccess(retCode))
            {
                return retCode;
            }

            bool isExtendExist = false;
            // An entry containing "-" is skipped. Every other entry i gets an empty IN{i+1} field
            // and SELEXT{i+1}=on. For example, [1.02, -, 2.00] selects IN1/SELEXT1 and IN3/SELEXT3
            // but nothing for position 2.
            for (int i = 0; 0 < extendUnitVersions.Length && i < extendUnitVersions.Length; i++)
            {
                if (0 <= extendUnitVersions[i].IndexOf("-") == false)
                {
                    httpContents.Add(new HttpContent(ProtocolHttp.ContentType.Text, String.Format("IN{0}", i + 1), "", ProtocolHttp.EncryptType.Plain));
                    httpContents.Add(new HttpContent(ProtocolHttp.ContentType.Text, String.Format("SELEXT{0}", i + 1), "on", ProtocolHttp.EncryptType.Plain));
                    isExtendExist = true;
                }
            }
            // If every entry contains "-", there is nothing to update and error 5005/5040 is
            // returned.
            if (false == isExtendExist)
            {
                return DeviceCtrl.MakeDllRetCode(5005, 5040);
            }

            if (null != extendUnitVersions)
            {
                // Relabels the entries for display: every entry except the last is prefixed
                // EXT{n}, and the last one is treated as the built-in unit. [1.02, -, 2.00]
                // becomes "EXT1 1.02", "EXT2 -", "Built-in 2.00".
                int nLength = extendUnitVersions.Length - 1;
                int i;
                for (i = 0; i < nLength ; i++)
                {
                    extendUnitVersions[i] = String.Format("EXT{0} {1}", (i + 1), extendUnitVersions[i]);
                }
                extendUnitVersions[i] = String.Format("Built-in {0}", extendUnitVersions[i]);
            }

            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }
        #endregion

        /// <summary>
        /// Reads the Normal version that the system file declares for this model. Every exception,
        /// whether AdminConsoleException or any other, becomes false. The error codes built in the
        /// throws are used only to leave the try block.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool IsSupportVersionUp(RecCtrl.VersionUpKinds verUpType, String versionUpSystemFileName, String versionUpFileName)
        {
            bool isVerUp = false;

            try
            {
                int vupMajor;
                int vupMinor;

                VersionUpFile vupInfo = new VersionUpFile(versionUpSystemFileName);

                vupMajor = 0;
                vupMinor = 0;
                int retCode = vupInfo.GetVersion(VersionUpFile.VersionUpFileType.Normal, (ModelRecorder)this.ModelNo, ref vupMajor, ref vupMinor);
                if (false == vupInfo.IsSuccess(retCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5005, 5036)); //5036:未サポート,またはファイルが所定のフォーマットでない
                }

                // For an extension update, the version from the system file must be at least the
                // required minimum. For example, a minimum of 2.10 against a file version of 2.05
                // fails, because the majors match and 10 > 5.
                if (VersionUpKinds.VerUpExtend == verUpType)
                {
                    int curMajor = 0;
                    int curMinor = 0;
                    VersionUpFile vupInfo2 = new VersionUpFile();
                    vupInfo2.SplitVersion(SystemVersionCanVersionUpExtendUnit, ref curMajor, ref curMinor);

                    if (curMajor > vupMajor || (curMajor == vupMajor && curMinor > vupMinor))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5005, 5039));
                    }

                    isVerUp = true;
                }
                else
                {
                    // For other kinds, the version read from the system file is handed to the
                    // version-based overload as the current version.
                    isVerUp = IsSupportVersionUp(verUpType, vupMajor, vupMinor, versionUpFileName);
                }
            }
            catch (AdminConsoleException)
            {
                isVerUp = false;
            }
            catch (Exception)
            {
                isVerUp = false;
            }

            return isVerUp;
        }

        /// <summary>
        /// Checks a single update file by kind. System and OS updates are accepted whenever the
        /// file's Normal or Os version can be read for this model. Extension updates also need a
        /// valid Extend format and a current version at or above the required minimum. Kinds not
        /// listed here, and all exceptions, give false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool IsSupportVersionUp(RecCtrl.VersionUpKinds verUpType, int curVerMajor, int curVerMinor, String versionUpfileName)
        {
            bool isVerUp = false;
            int retCode;

            VersionUpFile vupInfo;
            ResultCheckFirmwareFileName resultCheckFirmwareFileName = null;

            int vupMajor;
            int vupMinor;
            int verMajor;
            int verMinor;

            try
            {
                if (VersionUpKinds.VerUpSystem == verUpType)
                {
                    vupInfo = new VersionUpFile(versionUpfileName);
                    int ngVerMajor = 0;
                    int ngVerMinor = 0;
                    retCode = vupInfo.GetVersion(VersionUpFile.VersionUpFileType.Normal, (ModelRecorder)this.ModelNo, ref ngVerMajor, ref ngVerMinor);
                    if (false == vupInfo.IsSuccess(retCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5005, 5036)); //5036:未サポート,またはファイルが所定のフォーマットでない
                    }

                    isVerUp = true;
                }
                else if (VersionUpKinds.VerUpOS == verUpType)
                {
                    vupInfo = new VersionUpFile(versionUpfileName);

                    verMajor = 0;
                    verMinor = 0;
                    retCode = vupInfo.GetVersion(VersionUpFile.VersionUpFileType.Os, (ModelRecorder)this.ModelNo, ref verMajor, ref verMinor);
                    if (false == vupInfo.IsSuccess(retCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5005, 5037)); //5037:Os更新アプリケーションファイルが未サポートかファイルが所定のフォーマットでない
                    }

                    isVerUp = true;
                }
                else if (VersionUpKinds.VerUpExtend == verUpType)
                {
                    vupInfo = new VersionUpFile(versionUpfileName);

                    resultCheckFirmwareFileName = null;
                    retCode = vupInfo.CheckValidFormatVersionUpFile(VersionUpFile.VersionUpFileType.Extend, ref resultCheckFirmwareFileName);
                    if (false == vupInfo.IsSuccess(retCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5005, 5038)); //5038:拡張機器用バージョンアップファイルが不適切
                    }

                    vupMajor = 0;
                    vupMinor = 0;
                    VersionUpFile vupInfo2 = new VersionUpFile();
                    vupInfo2.SplitVersion(SystemVersionCanVersionUpExtendUnit, ref vupMajor, ref vupMinor);
                    // Same rule as in the file-based overload, seen from the other side: with a
                    // minimum of 2.10, a current version of 2.09 is rejected and 2.10 or 3.00 is
                    // accepted.
                    if (curVerMajor < vupMajor || (curVerMajor == vupMajor && curVerMinor < vupMinor))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5005, 5039));
                    }

                    isVerUp = true;
                }
            }
            catch (AdminConsoleException)
            {
                isVerUp = false;
            }
            catch (Exception)
            {
                isVerUp = false;
            }

            return isVerUp;
        }

        /// <summary>
        /// Lists the update kinds this model supports at all: system, OS and extension. Any other
        /// kind returns false without inspecting a file.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool IsSupportVersionUp(RecCtrl.VersionUpKinds verUpType)
        {
            bool bRslt = false;

            if (VersionUpKinds.VerUpSystem == verUpType || VersionUpKinds.VerUpOS == verUpType || VersionUpKinds.VerUpExtend == verUpType)
            {
                bRslt = true;
            }
            return bRslt;
        }

        /// <summary>
        /// Runs the whole extension update: it builds the form, posts it with a timeout sized from
        /// the file, checks the result and waits for the restart. Any AdminConsoleException gives
        /// its own error code. Any other exception gives 5005/5002, and both cases are logged when
        /// AppLog exists.
        /// </summary>
        protected override int UpdateFirmwareExtend(IPAddress iPAddr, int nHttpPortNo, String strUserName, String strPassword, String extendVersionUpFileName)
        {
            ProtocolHttp http;
            WebResult webResult = null;
            String xmlMethodName;
            List<HttpContent> httpChunkList = null;

            int retCode;
            AdminConsoleException adminConsoleException = null;
            Exception exception = null;

            try
            {
                xmlMethodName = String.Empty;
                httpChunkList = null;
                String[] extendUnitVersions = null;

                retCode = CreateVersionUpInformationForExtend(iPAddr, nHttpPortNo, strUserName, strPassword, extendVersionUpFileName, ref xmlMethodName, ref httpChunkList, ref extendUnitVersions);
                if (false == DeviceCtrl.IsSuccess(retCode))
                {
                    // A failure while building the form is re-wrapped under category 5005, keeping
                    // only the detail part of the original code.
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5005, DeviceCtrl.GetDllErrDetail(retCode)));
                }

                int sendTimeoutMsec;
                // The send timeout depends on the firmware file, and the receive timeout is set to
                // the same value, so a large upload is not cut off while the device responds.
                sendTimeoutMsec = CalculateVersionUpSendTimeout(extendVersionUpFileName);

                http = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                http.TimeoutSend = sendTimeoutMsec;
                http.TimeoutRecv = http.TimeoutSend;

                webResult = http.HttpPost(xmlMethodName, new ReadOnlyCollection<HttpContent>(httpChunkList), StdProtocolCommon.ResponseTypes.String);
                if (false == http.IsSuccess(webResult.StatusCode))
                {
                    // Logs the device address and HTTP status before the failure is turned into an
                    // error code that carries the status.
                    SharedInstance.AppLog.Write(String.Format(null, "Error : Ext version up. ip:{0:s} HttpState:{1:d}", new Object[] { ConvertIp.ToString(iPAddr.GetAddressBytes()), webResult.StatusCode }));
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5005, webResult.StatusCode));
                }

                // Even after an HTTP success, the response body is checked again. A body reporting
                // an authorization error maps to detail 401, and any other rejected body maps to
                // 5024.
                if (false == IsSuccessVersionUpSystemExtend(webResult.ResponseString))
                {
                    SharedInstance.AppLog.Write(String.Format(null, "Error : Ext version up. ip:{0:s} Please check the sent http contents.", new Object[] { ConvertIp.ToString(iPAddr.GetAddressBytes()) }));
                    SharedInstance.AppLog.Write(webResult.ResponseString);

                    //パスワード間違いを判定した場合は、独自勝ちコードを通知する.
                    if (0 < webResult.ResponseString.IndexOf("Authorization error"))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5005, 401));
                    }
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5005, 5024));
                }

                //resultがtrue(成功)の時のみ、バージョンアップ後のリセット処理を行う
                retCode = WaitForReboot(iPAddr, nHttpPortNo, strUserName, strPassword,
                                                7200000, 60000);
                // A failed wait returns its code directly. The catch blocks are skipped, so this
                // path is not logged here.
                if (false == DeviceCtrl.IsSuccess(retCode))
                {
                    return retCode;
                }

                retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException ex)
            {
                adminConsoleException = ex;

                retCode = adminConsoleException.ErrorCode;
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(adminConsoleException.ToString());
                }
            }
            catch (Exception ex)
            {
                exception = ex;

                retCode = DeviceCtrl.MakeDllRetCode(5005, 5002);
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(exception.ToString());
                }
            }

            return retCode;
        }

        /// <summary>
        /// Accepts every response body as success. In UpdateFirmwareExtend, the outcome of an
        /// extension update therefore depends only on the HTTP status and the reboot wait.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool IsSuccessVersionUpSystemExtend(String strHttpRes)
        {
            return true;
        }

        #endregion
    }
}
