/*
 * Reads identity, serial number and SD card state from a networked camera over HTTP, and forwards
 * firmware updates given an integer address. GetHttpResponse is the shared transport: it builds a
 * ProtocolHttp from the address and port in an InfoIpAddr, issues a GET, and widens the returned
 * bytes into a string. GetInfo and GetSdStatus search that text for marked fields and report
 * failures through MakeDllRetCode, pairing an operation code with either the transport's return
 * code or a detail code. GetSerialNo picks which page to read from the model number and a revision
 * taken from the version string.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml.XPath;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class SACamControl : Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl, System.IDisposable
    {
        /// <summary>
        /// Requires MAC=, VERSION= and NAME= entries in the getinfo page; cameraVersion is assigned
        /// only when all three are found, so on any failure the caller's value is left unchanged.
        /// </summary>
        public int GetInfo(int nDeviceType, Lorvolin.Bus.AdminConsole.AcCommon.InfoIpAddr InfoIpAddr, string strUserName, string strPassword, ref Lorvolin.Bus.AdminConsole.AcDocument.CamInfo cameraVersion)
        {
            Lorvolin.Bus.AdminConsole.AcDocument.CamInfo retCamInfo = null;
            string version_str;
            string http_str = null;
            string tmp_str, tmp_mac_str;
            // GetHttpResponse overwrites this with the HttpGet return code before it is read, so
            // the 5000 never reaches the error code.
            int responseLen = 5000;
            // On transport failure, responseLen carries the protocol return code as the error
            // detail, while missing fields below use detail 5009.
            if (false == GetHttpResponse(InfoIpAddr, strUserName, strPassword, "/cgi-bin/getinfo?FILE=1", ref http_str, ref responseLen))
                return MakeDllRetCode(6013, responseLen);
            tmp_mac_str = SaCamStdafx2.get_Item_ss2(http_str, "MAC=");
            if (tmp_mac_str == null)
                return MakeDllRetCode(6013, 5009);
            version_str = SaCamStdafx2.get_Item_ss2(http_str, "VERSION=");
            if (version_str == null)
                return MakeDllRetCode(6013, 5009);
            // The version is converted for display before it is stored in Version.
            version_str = SaRecStdAfx3.DispConvCamVer(version_str);
            tmp_str = SaCamStdafx2.get_Item_ss2(http_str, "NAME=");
            if (tmp_str == null)
                return MakeDllRetCode(6013, 5009);
            retCamInfo = new Lorvolin.Bus.AdminConsole.AcDocument.CamInfo();
            retCamInfo.MAC = tmp_mac_str;
            retCamInfo.Version = version_str;
            retCamInfo.Model = tmp_str;
            cameraVersion = retCamInfo;
            return MakeDllRetCode(ERR_NO, ERR_NO);
        }
        /// <summary>
        /// Turns the integer IPv4 address into bytes and an IPAddress, then delegates to the
        /// overload with an empty string for its extra string argument.
        /// </summary>
        public int UpdateFirmware(int nCamModelNo, int nIPv4Addr, int nHttpPortNo, string strUserName, string strPassword, string strFirmDataFile, ref Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.StGetInfo beforeGetinf)
        {
            Byte[] tmp_s;
            IPAddress tmp_t;
            tmp_s = Network.IntIPv4AddrToByteArry(nIPv4Addr);
            tmp_t = new IPAddress(tmp_s);
            return UpdateFirmware(nCamModelNo, tmp_t, nHttpPortNo, strUserName, strPassword, strFirmDataFile, string.Empty, ref beforeGetinf);
        }
        public int GetSerialNo(int nModelNo, string strVersion, Lorvolin.Bus.AdminConsole.AcCommon.InfoIpAddr InfoIpAddr, string strUserName, string strPassword, ref string strSerialNo)
        {
            bool RET_OK = true;
            int nRetCode;
            string tmp_buf;
            int model_rev = 0;
            // Only the first three characters of get_val's result form model_rev. A shorter result
            // leaves model_rev at 0, which fails every revision threshold below, and non-digit
            // characters make Convert.ToInt32 throw.
            tmp_buf = SaRecStdAfx3.get_val(strVersion);
            if (tmp_buf.Length >= 3)
                model_rev = Convert.ToInt32(tmp_buf.Substring(0, 3));

            // For models 0 and 2, a 404 detail from the serialinfo page, or a revision under the
            // threshold, falls through to the final 7042/5011 return, while other failures are
            // returned as they are.
            if (nModelNo == 0)
            {
                if (model_rev >= 140)
                {
                    nRetCode = GetSerialNo_Serialinfo_html(InfoIpAddr, strUserName, strPassword, ref strSerialNo);
                    if (RET_OK == IsSuccess(nRetCode))
                        return nRetCode;
                    if (404 != GetDllErrDetail(nRetCode))
                        return nRetCode;
                }
            }
            else if (nModelNo == 2)
            {
                if (model_rev >= 124)
                {
                    nRetCode = GetSerialNo_Serialinfo_html(InfoIpAddr, strUserName, strPassword, ref strSerialNo);
                    if (RET_OK == IsSuccess(nRetCode))
                        return nRetCode;
                    if (404 != GetDllErrDetail(nRetCode))
                        return nRetCode;
                }
            }
            else if (nModelNo == 1)
            {
                // Model 1 has no fallback: a revision below 125 fails immediately with 7042/5011.
                if (model_rev >= 125)
                    return GetSerialNo_Serialinfo_html(InfoIpAddr, strUserName, strPassword, ref strSerialNo);
                return MakeDllRetCode(7042, 5011);
            }
            else
            {
                // Any other model number skips the revision check and reads the setup_verup page,
                // and checkNT3x4 only selects which marker text is searched for.
                if (checkNT3x4(nModelNo) == RET_OK)
                    return GetSerialNo_setup_verup_html(InfoIpAddr, strUserName, strPassword, "sSeri = ", ref strSerialNo);
                return GetSerialNo_setup_verup_html(InfoIpAddr, strUserName, strPassword, "sSiri = ", ref strSerialNo);
            }
            return MakeDllRetCode(7042, 5011);
        }
        public int GetSerialNo(int nModelNo, Lorvolin.Bus.AdminConsole.AcCommon.InfoIpAddr InfoIpAddr, string strUserName, string strPassword, ref string strSerialNo)
        {
            // The revision thresholds are tested against this fixed version string instead of one
            // read from the camera.
            return GetSerialNo(nModelNo, "1.25", InfoIpAddr, strUserName, strPassword, ref strSerialNo);
        }
        public int GetSdStatus(int nModelNo, Lorvolin.Bus.AdminConsole.AcCommon.InfoIpAddr InfoIpAddr, string strUserName, string strPassword, ref int nState)
        {
            int findO;
            string tmp_int;
            string http_str = null;
            int tmp_int_len;
            int responseLen = 5000;
            if (false == GetHttpResponse(InfoIpAddr, strUserName, strPassword, "/cgi-bin/sdcard?cmd=get_status", ref http_str, ref responseLen))
                return MakeDllRetCode(7041, responseLen);

            // The state value is the text between "iState = " and the next semicolon.
            findO = http_str.IndexOf("iState = ");
            if (findO < 0)
            {
                nState = 0;
                return MakeDllRetCode(7041, 5009);
            }

            // 9 is the length of "iState = ", so findO now points at the first character of the
            // value.
            findO += 9;
            // If no semicolon follows, IndexOf returns -1, the length goes negative and Substring
            // throws ArgumentOutOfRangeException.
            tmp_int_len = http_str.IndexOf(";", findO) - findO;
            tmp_int = http_str.Substring(findO, tmp_int_len);
            tmp_int = SaRecStdAfx3.get_val(tmp_int);
            // An empty result after get_val is reported as 5009, and nState is reset to 0.
            if (tmp_int == "")
            {
                nState = 0;
                return MakeDllRetCode(7041, 5009);
            }
            // The value is parsed as unsigned and then cast, so in an unchecked context a value
            // above int.MaxValue comes out negative.
            nState = (int)Convert.ToUInt32(tmp_int, null);
            return MakeDllRetCode(ERR_NO, ERR_NO);
        }
        public bool GetHttpResponse(Lorvolin.Bus.AdminConsole.AcCommon.InfoIpAddr InfoIpAddr, string strUserName, string strPassword, string sshttp, ref string sResponse, ref int nRet)
        {
            ProtocolHttp objHttp;
            int ret;
            Byte[] ParamBuf = null;
            char[] result;
            int ilen;
            int i;
            int nPort;
            string sHostAddr;
            string sResponseMsg;
            string sMethod;
            sResponseMsg = null;
            sMethod = null;
            sHostAddr = SaCamStdafx2.convertADDRtoString((uint)InfoIpAddr.IpAddr);
            nPort = InfoIpAddr.HttpPortNo;
            objHttp = new ProtocolHttp();
            objHttp.HostAddress = sHostAddr;
            // Sixty-second send and receive timeouts with no retries, so a single failed GET fails
            // the whole query.
            objHttp.TimeoutSend = 60000;
            objHttp.TimeoutRecv = 60000;
            objHttp.RetryInterval = 0;
            objHttp.RetryCnt = 0;
            objHttp.PortNo = nPort;
            objHttp.UserName = strUserName;
            objHttp.Password = strPassword;
            ParamBuf = null;
            sResponseMsg = string.Empty;
            sMethod = string.Empty;
            int nLen = 200;
            ret = objHttp.HttpGet(sshttp, ref nLen, ref ParamBuf, ref sResponseMsg, ref sMethod);
            // nRet receives HttpGet's code on both success and failure, which is what lets callers
            // use it as the error detail.
            nRet = ret;
            if (!objHttp.IsSuccess(ret))
                return false;

            ilen = ParamBuf.Length;
            result = new char[ilen];
            i = 0;
            // An empty buffer skips the loop and yields an empty string.
            if (0 < ilen)
            {
                do
                {
                    // Each byte becomes the char of the same value (0–255) with no text decoding,
                    // so a multi-byte UTF-8 character turns into several separate characters.
                    result[i] = Convert.ToChar(ParamBuf[i]);
                    i = i + 1;
                }
                while (i < ParamBuf.Length);
            }
            sResponse = new string(result);
            return true;
        }
    }
}
