using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// What the model classes add on the camera base: the second-generation settings upload and
    /// the v13 EEPROM read.
    /// </summary>
    public partial class CamCtrl
    {
        #region The camera's HTTP client under the model classes' names
        /// <summary>
        /// HttpCtrl, as SC385, SF335 and SF342 name it.
        /// </summary>
        protected ProtocolHttp m_ProtocolHttp { get { return HttpCtrl; } }

        /// <summary>
        /// HttpCtrl, as SP306 names it.
        /// </summary>
        protected ProtocolHttp m_httpCamControl { get { return HttpCtrl; } }

        /// <summary>
        /// HttpCtrl, as SF336 names it.
        /// </summary>
        protected ProtocolHttp m_Protocol { get { return HttpCtrl; } }

        /// <summary>
        /// HttpCtrl, as CameraControlBase355 names it.
        /// </summary>
        protected ProtocolHttp m_HttpUtil { get { return HttpCtrl; } }

        /// <summary>
        /// HttpCtrl, as SW152 names it.
        /// </summary>
        protected ProtocolHttp httpPrtc { get { return HttpCtrl; } }

        /// <summary>
        /// HttpCtrl, as SW155 names it.
        /// </summary>
        protected ProtocolHttp protoHttp { get { return HttpCtrl; } }

        /// <summary>
        /// HttpCtrl, as SP105 names it.
        /// </summary>
        protected ProtocolHttp m_HttpProtocol { get { return HttpCtrl; } }

        /// <summary>
        /// HttpCtrl, as CameraControlBase396 names it.
        /// </summary>
        protected ProtocolHttp Http { get { return HttpCtrl; } }

        /// <summary>
        /// HttpCtrl, as SP102 names it.
        /// </summary>
        protected ProtocolHttp m_cHttp { get { return HttpCtrl; } }
        #endregion

        /// <summary>
        /// Downloads the logs of CreateLogInformation (DeviceCtrl.DownloadLog): the FTP server is
        /// opened for the FTP logs and closed again when it was closed; a model with a telnet
        /// login CGI (CamCgiTelnetLogin) has telnet enabled (MODE=1) for the telnet logs and
        /// disabled (MODE=0) after them.
        /// </summary>
        public override int DownloadLog(IPAddress ipAddr, int httpPortNo, int ftpPortNo, int telnetPortNo,
                                        string userName, string password, string saveRootPath, ref DeviceCtrl.StGetInfo getInfo)
        {
            m_nHttpPortNo = httpPortNo;
            m_strAdminUserName = userName;
            m_strAdminPassword = password;
            ProtocolHttp http = new ProtocolHttp(ipAddr, httpPortNo, userName, password);
            CamNetworkInfo netInfo = null;
            int nRet = CheckedFTPpermission(ipAddr, ref netInfo);
            if (!DeviceCtrl.IsSuccess(nRet))
            {
                return nRet;
            }
            bool bOpenFtp = !netInfo.CanAccessFtp;
            if (bOpenFtp)
            {
                nRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, http);
                if (!DeviceCtrl.IsSuccess(nRet))
                {
                    return nRet;
                }
            }
            string strTelnetLogin;
            m_CgiNameTable.TryGetValue((int)eCGIKinds.CamCgiTelnetLogin, out strTelnetLogin);
            if (null != strTelnetLogin)
            {
                WebResult webResult = http.HttpGet(string.Format(strTelnetLogin, 1), StdProtocolCommon.ResponseTypes.ResponseString);
                if (!http.IsSuccess(webResult.StatusCode))
                {
                    nRet = DeviceCtrl.MakeDllRetCode(eErrClasses.ErrClsPortControl, webResult.StatusCode);
                }
            }
            if (DeviceCtrl.IsSuccess(nRet))
            {
                nRet = base.DownloadLog(ipAddr, httpPortNo, ftpPortNo, telnetPortNo, userName, password, saveRootPath, ref getInfo);
            }
            if (null != strTelnetLogin)
            {
                http.HttpGet(string.Format(strTelnetLogin, 0), StdProtocolCommon.ResponseTypes.ResponseString);
            }
            if (bOpenFtp)
            {
                ClosePort(DeviceCtrl.UriSchemes.Ftp, http);
            }
            return nRet;
        }

        /// <summary>
        /// Sends CGI texts as DeviceCtrl.ExecCGIs does; a bare CGI name of the camera tables
        /// (e.g. "set_basic") is a page under /cgi-bin/.
        /// </summary>
        protected override int ExecCGIs(DeviceCtrl.HttpMethods method, ProtocolHttp http, List<CGIText> cgiTexts)
        {
            foreach (CGIText cgiText in cgiTexts)
            {
                if (!cgiText.CGIName.StartsWith("/"))
                {
                    cgiText.CGIName = "/cgi-bin/" + cgiText.CGIName;
                }
            }
            return base.ExecCGIs(method, http, cgiTexts);
        }

        /// <summary>
        /// Sends a saved setup file back to the camera (the second-generation models override
        /// UpdateSetdataS2 with their own upload).
        /// </summary>
        /// <param name="iPAddr">IP address of the camera.</param>
        /// <param name="nHttpPortNo">HTTP port.</param>
        /// <param name="strUserName">Administrator name.</param>
        /// <param name="strPassword">Administrator password.</param>
        /// <param name="strSetupFile">The setup file (.pcs) or its folder.</param>
        /// <returns>DLL return code.</returns>
        public int UploadSetupFile(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strSetupFile)
        {
            return UpdateSetdataS2(iPAddr, nHttpPortNo, strUserName, strPassword, strSetupFile);
        }

        /// <summary>
        /// Reads the camera's first EEPROM record the way a setup-file download does (GetCamEvr of
        /// the model).
        /// </summary>
        /// <returns>DLL return code.</returns>
        public int ReadCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            m_IPAddress = ipAddr;
            m_GetCamEvrProcCnt = 0;
            return GetCamEvr(ipAddr, ref numData, ref addData, ref sizeData, ref resData);
        }

        /// <summary>
        /// Setup-file upload: here the .pcs file (or folder) through UploadProperty; the v42 and
        /// SFV631L classes post it to /cgi-bin/data_upload instead.
        /// </summary>
        /// <returns>DLL return code.</returns>
        protected virtual int UpdateSetdataS2(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strExtentionFile)
        {
            DeviceCtrl.StGetInfo getInfo = new DeviceCtrl.StGetInfo();
            return UploadProperty(iPAddr, nHttpPortNo, m_nFtpPortNo, strUserName, strPassword, strExtentionFile, ref getInfo);
        }

        /// <summary>
        /// Reads EEPROM block m_GetCamEvrProcCnt (0 and 1) with /cgi-bin/cam_evr at the address
        /// and size of PropCameraSP509v13; from block 2 on it clears m_GetCamEvrProcFlg.
        /// </summary>
        /// <returns>DLL return code; (5007, block) when the block has no address, (5007, HTTP status) on a failed read.</returns>
        protected int GetCamEvrV13(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            int nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            try
            {
                if (2 <= m_GetCamEvrProcCnt)
                {
                    m_GetCamEvrProcFlg = false;
                    return nRetCode;
                }
                m_GetCamEvrProcFlg = true;

                string strAddress = null;
                string strSize = null;
                if (!new PropCameraSP509v13().CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref strAddress, ref strSize))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, m_GetCamEvrProcCnt));
                }

                ProtocolHttp httpCtrl = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);
                WebResult webResult = httpCtrl.HttpGet(string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", strAddress, strSize)
                    , StdProtocolCommon.ResponseTypes.ResponseString);
                if (!httpCtrl.IsSuccess(webResult.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, webResult.StatusCode));
                }

                // var sAddress = "XXXX" (network order), var sSize = "XX" (host order), var sData = "..." (its text bytes).
                string strPage = webResult.ResponseString;
                int nPos = 0;
                ushort nAddress = ParseCamEvrHex(strPage, "var sAddress", ref nPos);
                addData = new byte[] { (byte)(nAddress >> 8), (byte)nAddress };
                sizeData = BitConverter.GetBytes(ParseCamEvrHex(strPage, "var sSize", ref nPos));
                resData = Encoding.UTF8.GetBytes(CamEvrValue(strPage, "var sData", ref nPos));
                numData = BitConverter.GetBytes((ushort)m_GetCamEvrProcCnt);
            }
            catch (AdminConsoleException acEx)
            {
                WriteAppLog(acEx);
                nRetCode = acEx.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                nRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            return nRetCode;
        }

        /// <summary>
        /// The quoted value after a "var name = " line of the cam_evr page, searched from nPos on.
        /// </summary>
        private static string CamEvrValue(string strPage, string strName, ref int nPos)
        {
            int nStart = strPage.IndexOf(strName, nPos) + strName.Length + 4;
            nPos = nStart;
            return strPage.Substring(nStart, strPage.IndexOf("\"", nStart) - nStart);
        }

        /// <summary>
        /// The hexadecimal value (at most four digits) after a "var name = " line.
        /// </summary>
        private static ushort ParseCamEvrHex(string strPage, string strName, ref int nPos)
        {
            return (ushort)short.Parse(CamEvrValue(strPage, strName, ref nPos), NumberStyles.AllowHexSpecifier);
        }
    }
}
