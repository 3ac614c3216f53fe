/*
 * Drives one camera model by overriding the base camera controller. It turns a text settings dump
 * into ordered lists of camera CGI requests and sends them over HTTP, pushes and pulls a
 * configuration file over FTP, reads one register block through a CGI page, and supplies this
 * model's device value tables and CGI name tables. Setdata1ParamToUpload and Setdata2ParamToUpload
 * scan the set data for TAG,"value" lines and fill parallel arrays (HTTP method, CGI path,
 * parameter string, and for the second one a reboot flag). UploadSetdata1 and UploadSetdata2 then
 * walk those arrays in order and stop at the first failed request. The FTP methods fetch network
 * info when none is given, open the camera's FTP port if FTP is unreachable, transfer the file and
 * close that port again in finally, while ChangeToMpegH264CGI rewrites the instance's CGI tables
 * so later CGI text building uses H.264 names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Net.NetworkInformation;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using CgiTextList = System.Collections.Generic.List<Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText>;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// garsaVik SP306カメラ担当クラス.
    /// </summary>
    public class CamCtrlSP306 : CamCtrlNP502
    {
#region Table of CGI params
        #region Table for /cgi-bin/image_adjust
        #region Table of set parameter.
        /// <summary>
        /// Tags searched for in the set data. Each entry pairs by index with
        /// IMAGE_ADJUST_PARAM_306_TBL, so both arrays must keep the same length (16) and the same
        /// order. "BW," keeps its comma so the search cannot stop inside BWLEVEL or BWTIME, and
        /// Setdata1ParamToUpload gives it a separate line-start search.
        /// </summary>
        private static string[] IMAGE_ADJUST_306_TBL = { 
	"WHITEBAL", "APERTURE", "SENSITIVITY", "BLC", "ALCELC", 
	"WDR", "SHUTTER", "AGC", "DNR", "CHROMA", "PEDESTAL",
        "BW,", "BWLEVEL", "BWTIME"
        ,"DARKCOMP", "FACESD"
        };
        #endregion
        #region Table of set CGI paramater.
        /// <summary>
        /// image_adjust parameter names, one per tag in IMAGE_ADJUST_306_TBL at the same index. A
        /// value found for the tag at index i is posted as name[i]=value, e.g. WHITEBAL with value
        /// 2 becomes whitebalance=2.
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_306_TBL = { 
	"whitebalance", "sharpness", "slowshutter", "blc", "alc_elc", 
	"sd", "shutter", "agc", "dnr", "chroma", "pedestal",
        "black_white", "black_white_level", "black_white_time"
            ,"dark_revise", "sd_face"
        };
        #endregion
        #endregion

        #region Table for /cgi-bin/privacymode
        /// <summary>
        /// Privacy mask tags: the corner coordinates of two areas, then the two mode tags. They
        /// pair by index with PRIVACYMODE_PARAM_306_TBL, and both arrays have 10 entries.
        /// </summary>
        private static string[] PRIVACYMODE_306_TBL = {
	"PRVULX1", "PRVULY1", "PRVBRX1", "PRVBRY1", 
	"PRVULX2", "PRVULY2", "PRVBRX2", "PRVBRY2", 
	"PRVMODE1", "PRVMODE2"
};
        /// <summary>
        /// privacymode parameter names matching PRIVACYMODE_306_TBL index for index, e.g. PRVBRX2
        /// at index 6 is sent as area2_brx.
        /// </summary>
        private static string[] PRIVACYMODE_PARAM_306_TBL = {
	"area1_ulx", "area1_uly", "area1_brx", "area1_bry", 
	"area2_ulx", "area2_uly", "area2_brx", "area2_bry", 
	"zone1_display", "zone2_display"
};
        #endregion

        #region Table for /cgi-bin/set_vmdarea
        /// <summary>
        /// Motion detection tags: four corner sets for four areas, then a threshold, a state and a
        /// sensitivity per area, and one final tag. That makes 29 entries, paired by index with
        /// VMDAREA_PARAM_306_TBL.
        /// </summary>
        private static string[] VMDAREA_306_TBL = {
	"VMDULX1", "VMDULY1", "VMDBRX1", "VMDBRY1", 
	"VMDULX2", "VMDULY2", "VMDBRX2", "VMDBRY2", 
	"VMDULX3", "VMDULY3", "VMDBRX3", "VMDBRY3", 
	"VMDULX4", "VMDULY4", "VMDBRX4", "VMDBRY4", 
	"VMDAREA", "VMDAREA2", "VMDAREA3", "VMDAREA4", 
	"VMDSTATUS1", "VMDSTATUS2", "VMDSTATUS3", "VMDSTATUS4", 
	"VMDSENSE", "VMDSENSE2", "VMDSENSE3", "VMDSENSE4", "VMDLIGHTC"
};
        /// <summary>
        /// set_vmdarea parameter names in the same order and count as VMDAREA_306_TBL. The last
        /// tag, VMDLIGHTC, maps to suspend_ld.
        /// </summary>
        private static string[] VMDAREA_PARAM_306_TBL = {
	"area1_ulx", "area1_uly", "area1_brx", "area1_bry", 
	"area2_ulx", "area2_uly", "area2_brx", "area2_bry", 
	"area3_ulx", "area3_uly", "area3_brx", "area3_bry", 
	"area4_ulx", "area4_uly", "area4_brx", "area4_bry", 
	"area1_th", "area2_th", "area3_th", "area4_th", 
	"area1_state", "area2_state", "area3_state", "area4_state", 
	"area_sens", "area_sens2", "area_sens3", "area_sens4", "suspend_ld"
};
        #endregion
#endregion

        /// <summary>
        /// 機種番号を取得する.
        /// </summary>
        public override int ModelNo { get { return 48; } }

        #region プロパティ
        /// <summary>
        /// 設定ファイル名取得
        /// </summary>
        public string CurSetupFileName { get { return m_CurSetupFileName; } }
        /// <summary>
        ///  設定ファイル格納場所取得
        /// </summary>
        public string SetupFolerName { get { return m_SetupFolerName; } }
        /// <summary>
        /// 更新用の設定ファイル名
        /// </summary>
        public string NewSetupFileName { get { return m_NewSetupFileName; } }
        #endregion

        #region protected変数
        /// <summary>
        /// 設定ファイル格納場所
        /// </summary>
        protected string m_SetupFolerName;
        /// <summary>
        /// 更新用の設定ファイル名
        /// </summary>
        protected string m_NewSetupFileName;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// インスタンスの初期化を行います。
        /// 常にCreateInstanceを使って初期化してください。
        /// </summary>
        public CamCtrlSP306()
            : base()
        {
            // Records whether construction finished, so that the finally block can dispose a
            // partly built instance.
            bool bSuccess = false;

            try
            {
                // Name the setup file is stored under, both in the local folder and on the camera,
                // when UploadFTPInfo runs.
                m_NewSetupFileName = "sp306setup.dat";
                // Camera-side FTP directory that UploadFTPInfo changes into before it uploads the
                // setup file.
                m_SetupFolerName = "C:\\";
                bSuccess = true;
            }
            finally
            {
                // Runs only when an exception left the try block before bSuccess was set. The
                // exception still propagates after Dispose.
                if (!bSuccess) { Dispose(true); }
            }
        }
        #endregion

        #region 設定ファイルのダウンロード

        /// <summary>
        /// Delegates to the base class's four-argument overload and passes false as its last
        /// argument.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // Saved under m_CurSetupFileName (the name DownloadProperty last saved under, or null before any save).
            string strHtml = m_CurSetupFileName;
            return DownloadSetupFile(ipAddr, strWinSavePath, strHtml, false);
        }

        /// <summary>
        /// Same path as the two-argument overload, but the local file name is chosen by the caller.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }
        #endregion

        #region 付加情報1設定
        /// <summary>
        /// 付加情報1アップロード
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strSetData">アップロードデータ</param>
        /// <returns>結果コード</returns>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            int iRes = DeviceCtrl.ERR_NO;
            string sRet = "NG";
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            WebResult webRes = null;
            // Start time for the duration line written in finally, whatever the outcome.
            DateTime dtCurrent = System.DateTime.Now;
            try
            {
                // Parses the set data into parallel arrays. Entry i goes to strCGIName[i] with
                // parameter string strCGIParm[i], by POST when iCGIhttpMethod[i] is 1 and by GET
                // otherwise. A parse failure is thrown as an AdminConsoleException so the catch
                // below logs it and returns its code unchanged.
                iRes = Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                if (!DeviceCtrl.IsSuccess(iRes))
                {
                    throw new AdminConsoleException(iRes);
                }

                string strPassword = m_strAdminPassword;
                string strUserName = m_strAdminUserName;
                int iPortNo = m_nHttpPortNo;

                // One HTTP client, built from the stored admin account and HTTP port, is reused
                // for every request in the loop.
                ProtocolHttp phttp = new ProtocolHttp(
                    ipAddr,
                    iPortNo,
                    strUserName,
                    strPassword);

                // A derived builder can leave strCGIName null when the set data held no
                // recognised tag. Nothing is sent then and success is returned.
                int iMax = (null == strCGIName) ? 0 : strCGIName.Length;
                // Requests go out strictly in array order. The builder depends on this, e.g.
                // get_camdetail is queued and sent before the image_adjust posts.
                for (int ix1 = 0; ix1 < iMax; ix1++)
                {
                    // A method code of 1 selects POST. Any other value falls through to GET.
                    if (1 == iCGIhttpMethod[ix1])
                    {
                        int iStatus = -1;
                        string strResponse = string.Empty;

                        // HTTP Method POST
                        iRes = phttp.HttpPost(strCGIName[ix1], string.Empty, strCGIParm[ix1], ref iStatus, ref strResponse);
                        // The first failing request ends the upload: later entries are not sent
                        // and the ones already sent stay applied. This return bypasses the catch
                        // blocks but still runs finally.
                        if (!phttp.IsSuccess(iRes))
                        {
                            object[] oArgs = { phttp.UriText, strCGIName[ix1], strCGIParm[ix1], iStatus, strResponse, phttp.LastOsError };
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", oArgs));
                            // The protocol's result becomes the detail part of a code under
                            // ERR_HTTP.
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_HTTP, iRes);
                        }	// end if
                    }
                    else
                    {
                        // HTTP Method GET
                        string strUriParm = string.Format("{0}?{1}", strCGIName[ix1], strCGIParm[ix1]);
                        webRes = phttp.HttpGet(strUriParm, ProtocolHttp.ResponseTypes.STRING);
                        // For GET the HTTP status code itself is tested, and it becomes the detail
                        // of the returned code.
                        if (!phttp.IsSuccess(webRes.StatusCode))
                        {
                            object[] oArgs = { phttp.UriText, strCGIName[ix1], strCGIParm[ix1], webRes.StatusCode, webRes.ResponseString, phttp.LastOsError };
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", oArgs));
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_HTTP, webRes.StatusCode);
                        }	// end if
                    }
                }	// end for

                // Reached only when every entry succeeded, and also when there were zero entries
                // to send.
                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exAc)
            {
                // An AdminConsoleException already carries a complete result code, so that code is
                // returned as is.
                WriteAppLog(exAc);
                iRes = exAc.ErrorCode;
            }
            catch (Exception exx)
            {
                WriteAppLog(exx);
                // Any other exception, from parsing or from the HTTP client, is reported as a
                // system error under ERR_HTTP.
                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_HTTP, DeviceCtrl.ERR_SYSTEM);
            }
            finally
            {
                // sRet only labels the debug line. The method's result is iRes.
                if (DeviceCtrl.IsSuccess(iRes))
                {
                    sRet = ("OK");
                }
                else
                {
                    sRet = ("NG");
                }
                // The elapsed seconds and the camera address go to debug output on every path, so
                // ipAddr is dereferenced here even after a failure.
                TimeSpan ts = DateTime.Now - dtCurrent;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), sRet));
            }

            return iRes;
        }
        #endregion

        #region FTP設定情報のアップロード

        /// <summary>
        /// Pushes a configuration image to the camera. getsyscfgData is written to a local file in
        /// a folder for this address, uploaded by FTP as NewSetupFileName into SetupFolerName, and
        /// then the method waits for the camera to restart. The local file, and its folder when
        /// that is left empty, are removed in finally on every path.
        /// </summary>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            int iRes = DeviceCtrl.ERR_NO;
            string sRet = "NG";
            ProtocolFtpExt pftp = null;

            string strFilePath = null;
            string strFilePathDir = null;
            int ix1;
            // Set only when this method fetched the network info itself. Only then does finally
            // close an FTP port this method may have opened.
            bool bForceOpenBasePort = false;

            string strPassword = m_strAdminPassword;
            string strUserName = m_strAdminUserName;
            int iPortNo = m_nHttpPortNo;
            // HTTP client used to fetch network info and to open or close the FTP port. The FTP
            // session itself uses a separate client.
            ProtocolHttp phttp = new ProtocolHttp(
                    ipAddr,
                    iPortNo,
                    strUserName,
                    strPassword);

            strFilePathDir = string.Empty;
            strFilePath = string.Empty;
            DateTime dtCurrent = System.DateTime.Now;
            try
            {
                #region (a)バインドディレクトリ作成
                // バインドディレクトリ作成
                strFilePathDir = string.Concat(SharedInstance.DataPath, "\\", ConvertIp.ToString(ipAddr.GetAddressBytes()));
                if (false == Directory.Exists(strFilePathDir))
                {
                    Directory.CreateDirectory(strFilePathDir);
                }	// end if

                // 設定ファイル出力
                strFilePath = strFilePathDir + String.Format("\\{0}", NewSetupFileName);
                // An existing file is reused as is and getsyscfgData is not written. Only a
                // missing file is created and filled.
                if (false == File.Exists(strFilePath))
                {
                    FileStream fs;
                    fs = new FileStream(strFilePath,
                        System.IO.FileMode.Create,
                        System.IO.FileAccess.ReadWrite);

                    // 設定ファイル生成
                    if (null != getsyscfgData)
                    {
                        // Bytes are written one at a time. A null getsyscfgData leaves an empty
                        // file, which is still uploaded.
                        for (ix1 = 0; ix1 < getsyscfgData.Length; ix1++)
                        {
                            fs.WriteByte(getsyscfgData[ix1]);
                        }	// end for
                    }	// end if

                    // The file is closed before the upload so the FTP client can read it and
                    // finally can delete it.
                    fs.Close();
                }	// end if
                #endregion

                #region (b)FTPがアクセス出来るか確認(アクセスできないなら、ポートを開けてアクセスしてみる)
                // A null camNwInfo means the caller has not checked FTP reachability. This method
                // then fetches the info itself and sets bForceOpenBasePort so the port it may open
                // is closed later. With caller-supplied info, no port is opened here.
                if (null == camNwInfo)
                {
                    bForceOpenBasePort = true;

                    camNwInfo = new CamNetworkInfo();
                    // A failed network info download is reported under 7047, with the download's
                    // result as the detail.
                    iRes = camNwInfo.DownloadNetworkInfo(phttp);
                    if (false == DeviceCtrl.IsSuccess(iRes))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, iRes));
                    }
                    // end if

                    if (false == camNwInfo.CanAccessFtp)
                    {
                        // FTPアクセスが出来なければ、ポートを開ける
                        iRes = OpenPort(DeviceCtrl.UriSchemes.Ftp, phttp, string.Empty);
                        // An OpenPort failure is reported under 5011, with the OpenPort result as
                        // the detail.
                        if (false == DeviceCtrl.IsSuccess(iRes))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, iRes));
                        }	// end if
                    }	// end if
                }	// end if
                #endregion

                // FTPサーバーアクセス
                pftp = new ProtocolFtpExt(
                    ipAddr,
                    FtpPortNo,
                    AdminUserName,
                    AdminPassword);

                // Connects using FtpPortNo and the AdminUserName/AdminPassword properties rather
                // than the locals used for HTTP.
                iRes = pftp.Connect();
                if (false == pftp.IsSuccess(iRes))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, iRes));
                }	// end if

                // ディレクトリ移動
                iRes = pftp.ChangeDirectory(SetupFolerName);
                if (false == pftp.IsSuccess(iRes))
                {
                    // An FTP 550 reply from ChangeDirectory is tolerated, and the upload then goes
                    // to the server's current directory. Any other failure aborts under 5013.
                    if (550 != iRes)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, iRes));
                    }	// end if 
                }	// end if

                // 設定ファイルをカメラにアップ
                iRes = pftp.UploadFile(strFilePath, NewSetupFileName);
                if (false == pftp.IsSuccess(iRes))
                {
                    object[] oArray = { 
				    ConvertIp.ToString(ipAddr.GetAddressBytes()),
				    iRes
			    };
                    // Logs the camera address and the raw FTP result before cleanup.
                    SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", oArray));

                    // On upload failure the session is closed here, and the port too when FTP was
                    // not reachable. This check tests only CanAccessFtp, not bForceOpenBasePort,
                    // and finally still runs after the return.
                    pftp.Disconnect();
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, phttp, string.Empty);
                    }	// end if
                    // The return value is fixed at this point, so a ClosePort failure that finally
                    // records in iRes does not change what this path returns.
                    return DeviceCtrl.MakeDllRetCode(7046, iRes);
                }	// end if 

                #region (c)切断して再起動待ち
                // The session is closed before WaitForReboot so it is not held across the camera
                // restart. The result of WaitForReboot is not checked.
                pftp.Disconnect();
                WaitForReboot();
                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                #endregion
            }
            catch (AdminConsoleException exAc)
            {
                WriteAppLog(exAc);
                iRes = exAc.ErrorCode;
            }
            catch (Exception exx)
            {
                WriteAppLog(exx);
                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_HTTP, DeviceCtrl.ERR_SYSTEM);
            }
            finally
            {
                // Covers the exception paths, where the try block did not get to disconnect.
                if ((null != pftp) && (true == pftp.IsConnected))
                {
                    pftp.Disconnect();
                }	// end if

                #region (d)FTPアクセスを開けてたら、閉じる
                // Closes the FTP port only when this method fetched the network info, FTP was
                // unreachable, and the base class's opened-port state at index 1 is true.
                if ((true == bForceOpenBasePort) && (null != camNwInfo) && (false == camNwInfo.CanAccessFtp))
                {
                    bool bIsOpen = m_OpenedPortStateArry[1];
                    if (true == bIsOpen)
                    {
                        int result = ClosePort(DeviceCtrl.UriSchemes.Ftp, phttp, string.Empty);
                        if (!DeviceCtrl.IsSuccess(result))
                        {
                            // A close failure overwrites iRes. On paths that reach the final
                            // return, this turns even a completed upload into a 5012 result.
                            iRes = DeviceCtrl.MakeDllRetCode(5012, result);
                        }	// end if
                    }	// end if
                }	// end if
                #endregion

                #region (e)ホルダー内のファイルを削除
                // The local file is removed on every path, and its folder too when nothing else
                // is left in it.
                if ((false == string.IsNullOrEmpty(strFilePath)) && (true == File.Exists(strFilePath)))
                {
                    File.Delete(strFilePath);
                    // The folder is deleted only when no other entries remain, so other files kept
                    // for the same camera preserve it.
                    if ((true == Directory.Exists(strFilePathDir)) && (Directory.GetFileSystemEntries(strFilePathDir).Length == 0))
                    {
                        Directory.Delete(strFilePathDir);
                    }	// end if
                }	// end if
                #endregion
                // sRet only labels the debug line below.
                if (true == DeviceCtrl.IsSuccess(iRes))
                {
                    sRet = ("OK");
                }
                else
                {
                    sRet = ("NG");
                }
                TimeSpan ts = DateTime.Now - dtCurrent;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), sRet));
            }
            return iRes;
        }
        #endregion

        #region 付加情報2設定
        /// <summary>
        /// 付加情報2アップロード
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strSetData">アップロードデータ</param>
        /// <returns>結果コード</returns>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            int iRes = DeviceCtrl.ERR_NO;
            string sRet = "NG";
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            WebResult webRes = null;
            // Parallel to the other arrays: bReboot[i] tells the loop to wait for a camera restart
            // after entry i succeeds.
            bool[] bReboot = null;
            DateTime dtCurrent = System.DateTime.Now;
            try
            {
                // The arrays start as null, and Setdata2ParamToUpload assigns them only when it
                // found something to send. camNwInfo is passed on so the network speed is queued
                // only when it differs from the camera's current value.
                iRes = Setdata2ParamToUpload(
                    strSetData,
                    ref iCGIhttpMethod,
                    ref strCGIName,
                    ref strCGIParm,
                    ref bReboot,
                    camNwInfo);

                if (!DeviceCtrl.IsSuccess(iRes))
                {
                    throw new AdminConsoleException(iRes);
                }

                string strPassword = m_strAdminPassword;
                string strUserName = m_strAdminUserName;
                int iPortNo = m_nHttpPortNo;

                ProtocolHttp phttp = new ProtocolHttp(
                    ipAddr,
                    iPortNo,
                    strUserName,
                    strPassword);

                // A null name array counts as zero entries, so nothing is sent and success is
                // returned.
                int iMax = (null == strCGIName) ? 0 : strCGIName.Length;
                for (int ix1 = 0; ix1 < iMax; ix1++)
                {
                    // Same send rules as UploadSetdata1: 1 means POST with the parameters as the
                    // body, anything else means GET with a query string.
                    if (1 == iCGIhttpMethod[ix1])
                    {
                        int iStatus = -1;
                        string strResponse = string.Empty;

                        // HTTP Method POST
                        iRes = phttp.HttpPost(strCGIName[ix1], string.Empty, strCGIParm[ix1], ref iStatus, ref strResponse);
                        if (!phttp.IsSuccess(iRes))
                        {
                            object[] oArgs = { phttp.UriText, strCGIName[ix1], strCGIParm[ix1], iStatus, strResponse, phttp.LastOsError };
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", oArgs));
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_HTTP, iRes);
                        }	// end if

                        // 再起動待ち
                        if (true == bReboot[ix1])
                        {
                            // The wait happens after the request and before the next one, so later
                            // requests reach the camera only after its restart. The wait's own
                            // result is ignored.
                            WaitForReboot();
                        }
                    }
                    else
                    {
                        // HTTP Method GET
                        string strUriParm = string.Format("{0}?{1}", strCGIName[ix1], strCGIParm[ix1]);
                        webRes = phttp.HttpGet(strUriParm, ProtocolHttp.ResponseTypes.STRING);
                        if (!phttp.IsSuccess(webRes.StatusCode))
                        {
                            object[] oArgs = { phttp.UriText, strCGIName[ix1], strCGIParm[ix1], webRes.StatusCode, webRes.ResponseString, phttp.LastOsError };
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", oArgs));
                            // The status code is the detail here, as in UploadSetdata1. Entries
                            // after the failing one, including their reboot waits, are skipped.
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_HTTP, webRes.StatusCode);
                        }	// end if

                        // 再起動待ち
                        if (true == bReboot[ix1])
                        {
                            // Same reboot wait after a successful GET, so the flag takes effect
                            // whichever method the entry uses.
                            WaitForReboot();
                        }
                    }
                }	// end for

                // Reached only when all entries succeeded or there were none.
                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exAc)
            {
                WriteAppLog(exAc);
                iRes = exAc.ErrorCode;
            }
            catch (Exception exx)
            {
                WriteAppLog(exx);
                // Unexpected exceptions, e.g. from the parameter builder or a null array, are
                // reported as a system error under ERR_HTTP.
                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_HTTP, DeviceCtrl.ERR_SYSTEM);
            }
            finally
            {
                if (DeviceCtrl.IsSuccess(iRes))
                {
                    sRet = ("OK");
                }
                else
                {
                    sRet = ("NG");
                }
                TimeSpan ts = DateTime.Now - dtCurrent;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), sRet));
            }
            return iRes;
        }
        #endregion

        #region FW更新の終了待ち

        /// <summary>
        /// FW更新の終了待ち
        /// </summary>
        /// <param name="iPAddress">IPアドレス</param>
        /// <param name="httpPortNo">HTTP Portno</param>
        /// <param name="userName">管理者ユーザ名</param>
        /// <param name="password">管理者パスワード</param>
        /// <returns>結果コード</returns>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // A fixed 60-second pause before the base class's own wait, so the base wait starts
            // one minute after the update.
            Thread.Sleep(60000);
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        #endregion

        #region 再起動待ち

        /// <summary>
        /// Waits about a minute in one-second steps and then runs the base class's wait. The shared
        /// abort flag is checked before every step, and an abort returns at once with detail 5061
        /// under ERR_NO, without calling the base wait.
        /// </summary>
        protected override int WaitForReboot()
        {
            // Counts completed one-second sleeps. The loop ends at 60, so without an abort at
            // least 60 seconds pass before the base wait.
            int count = 0;

            do
            {
                // 中断要求ならここで終了
                if (true == CamCtrl.m_IsAbort)
                {
                    // The abort flag is static on CamCtrl, shared by all controllers, so an abort
                    // from anywhere stops this wait within about a second.
                    Debug.WriteLine("再起動待ち中断(i-PROカメラ:SP306)");
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, 5061); // 中断要求
                }
                // end if

                // 1秒間待つ
                Thread.Sleep(1 * 1000);
                count += 1;

            } while (count < 60);

            // The base wait runs only after the full minute has passed without an abort.
            return base.WaitForReboot();
        }

        #endregion


        #region CGI定義

        /// <summary>
        /// This model keeps the base class's CGI parameter name table unchanged.
        /// </summary>
        protected override void CreateCgiParameterNameTable()
        {
            base.CreateCgiParameterNameTable();
        }
        /// <summary>
        /// This model keeps the base class's upload CGI sequence unchanged.
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            base.CreateUploadCgiSequence();
        }
        #endregion

        #region GetFTPInfo

        /// <summary>
        /// Downloads the camera's configuration file by FTP into strWinSavePath under
        /// strWinSaveFileName with ".dat" appended. When no network info is given, it fetches the
        /// info and opens the FTP port for the duration of the transfer. A missing remote file (FTP
        /// 550) is not an error, so success can be returned with no file written.
        /// </summary>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            int iRes = DeviceCtrl.ERR_NO;
            string sRet = "NG";
            ProtocolFtpExt pftp = null;

            LogInfoFtp ftpLogInfo = null;
            // Reply codes that DownloadFtpFolder accepts. The file branch checks 550 directly
            // instead.
            int[] iAllowFtpResCode = { 550 };
            string strPassword = m_strAdminPassword;
            string strUserName = m_strAdminUserName;
            int iPortNo = m_nHttpPortNo;
            ProtocolHttp phttp = new ProtocolHttp(
                    ipAddr,
                    iPortNo,
                    strUserName,
                    strPassword);

            string strSaveFldr = null;
            string strPath = null;
            string strFldr = null;

            bool bForceOpenBasePort = false;
            DateTime dtCurrent = System.DateTime.Now;
            try
            {
                #region (a)FTP情報準備
                // Describes what to fetch. The steps below read its DriveName, UnitType,
                // FolderName, FileName and SaveFolderName properties.
                ftpLogInfo = new LogInfoFtp(
                    LogInfoFtp.UnitTypes.File,
                    "C:\\",
                    ".",
                    "system.cfg",
                    "C_Drive");
                #endregion

                #region (b)システムログ実体保存先パス作成

                strSaveFldr = strWinSavePath;
                // Directory.CreateDirectory also creates any missing parent folders of the save
                // path.
                if (false == Directory.Exists(strWinSavePath))
                {
                    Directory.CreateDirectory(strWinSavePath);
                }	// end if
                #endregion

                #region (c)FTPがアクセス出来るか確認(アクセスできないなら、ポートを開けてアクセスしてみる)

                // Same reachability step as UploadFTPInfo: only a null camNwInfo makes this method
                // fetch the info and take responsibility for closing the port.
                if (null == camNwInfo)
                {
                    bForceOpenBasePort = true;

                    camNwInfo = new CamNetworkInfo();
                    iRes = camNwInfo.DownloadNetworkInfo(phttp);
                    if (false == DeviceCtrl.IsSuccess(iRes))
                    {
                        // A failed network info download is reported under 7047, with the
                        // download's result as the detail.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, iRes));
                    }
                    // end if

                    if (false == camNwInfo.CanAccessFtp)
                    {
                        // FTPアクセスが出来なければ、ポートを開ける
                        iRes = OpenPort(DeviceCtrl.UriSchemes.Ftp, phttp, string.Empty);
                        if (false == DeviceCtrl.IsSuccess(iRes))
                        {
                            // An OpenPort failure is reported under 5011. finally still runs, and
                            // a port that was never opened is not closed.
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, iRes));
                        }	// end if
                    }	// end if
                }	// end if
                #endregion

                #region (d)FTPサーバーアクセス
                pftp = new ProtocolFtpExt(
                    ipAddr,
                    FtpPortNo,
                    AdminUserName,
                    AdminPassword);

                // A connect failure is reported under 5009, with the FTP result as the detail.
                iRes = pftp.Connect();
                if (false == pftp.IsSuccess(iRes))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, iRes));
                }	// end if
                #endregion

                #region (e)バインドディレクトリ移動
                // システムログ取得
                iAllowFtpResCode = new int[] { 550 };

                // バインドディレクトリ移動
                if ((false == string.IsNullOrEmpty(ftpLogInfo.DriveName)) &&
                    ("." != ftpLogInfo.DriveName))
                {
                    // The directory change is skipped when DriveName is empty or ".". A 550 reply
                    // leaves the session in its current directory, while other failures abort
                    // under 5013.
                    iRes = pftp.ChangeDirectory(ftpLogInfo.DriveName);
                    if (false == pftp.IsSuccess(iRes))
                    {
                        if (550 != iRes)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, iRes));
                        }	// end if 
                    }	// end if
                }	// end if

                // フォルダ
                if (LogInfoFtp.UnitTypes.Folder == ftpLogInfo.UnitType)
                {
                    // Folder mode downloads into SaveFolderName under the save path. A result
                    // whose detail is 550 is accepted, and any other failure is rethrown with its
                    // code.
                    iRes = DownloadFtpFolder(pftp, ftpLogInfo.FolderName, Path.Combine(strWinSavePath, ftpLogInfo.SaveFolderName), iAllowFtpResCode);
                    if (!DeviceCtrl.IsSuccess(iRes) && (550 != DeviceCtrl.GetDllErrDetail(iRes)))
                    {
                        throw new AdminConsoleException(iRes);
                    }	// end if
                }	// end if
                // ファイル
                else
                {
                    // The remote path is the FileName property as is.
                    strPath = string.Format("{0}", ftpLogInfo.FileName);
                    // The local name gets ".dat" appended, e.g. strWinSaveFileName "cam01" is
                    // saved as cam01.dat in strWinSavePath.
                    strFldr = string.Format("{0}.dat", strWinSaveFileName);
                    iRes = pftp.DownloadFile(strPath, Path.Combine(strWinSavePath, strFldr));
                    // A 550 detail from DownloadFile is tolerated, and any other failure is
                    // rethrown with the raw FTP result as its code.
                    if (!pftp.IsSuccess(iRes) && (550 != DeviceCtrl.GetDllErrDetail(iRes)))
                    {
                        throw new AdminConsoleException(iRes);
                    }	// end if 
                }	// end if
                #endregion

                #region (f)FTP切断
                pftp.Disconnect();
                // Success is set here, so a tolerated 550 still ends as ERR_NO.
                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                #endregion
            }
            catch (AdminConsoleException exAc)
            {
                WriteAppLog(exAc);
                iRes = exAc.ErrorCode;
            }
            catch (Exception exx)
            {
                WriteAppLog(exx);
                // Unlike the upload methods, unexpected exceptions here are reported under 5007.
                iRes = DeviceCtrl.MakeDllRetCode(5007, DeviceCtrl.ERR_SYSTEM);
            }
            finally
            {
                if ((null != pftp) && (true == pftp.IsConnected))
                {
                    pftp.Disconnect();
                }	// end if

                #region (g)FTPアクセスを開けてたら、閉じる
                // Same port-close rule as UploadFTPInfo. A close failure replaces the result with
                // a 5012 code.
                if ((true == bForceOpenBasePort) && (null != camNwInfo) && (false == camNwInfo.CanAccessFtp))
                {
                    bool bIsOpen = m_OpenedPortStateArry[1];
                    if (true == bIsOpen)
                    {
                        int result = ClosePort(DeviceCtrl.UriSchemes.Ftp, phttp, string.Empty);
                        if (!DeviceCtrl.IsSuccess(result))
                        {
                            iRes = DeviceCtrl.MakeDllRetCode(5012, result);
                        }	// end if
                    }	// end if
                }	// end if
                #endregion
                if (true == DeviceCtrl.IsSuccess(iRes))
                {
                    sRet = ("OK");
                }
                else
                {
                    sRet = ("NG");
                }
                TimeSpan ts = DateTime.Now - dtCurrent;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), sRet));
            }
            return iRes;
        }
        #endregion

        #region GetDeviceData
        /// <summary>
        /// マスク値データの取得
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="resData">結果データ</param>
        /// <returns>結果コード</returns>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            int iRes = DeviceCtrl.ERR_NO;
            string sRet = null;
            DateTime dtCurrent = System.DateTime.Now;
            try
            {
                // The caller's buffer is handed back unchanged and success is reported. This model
                // supplies no mask data here.
                resData = resData;
                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exAc)
            {
                WriteAppLog(exAc);
                iRes = exAc.ErrorCode;
            }
            catch (Exception exx)
            {
                WriteAppLog(exx);
                // Reported under 5007, matching the other data readers in this region.
                iRes = DeviceCtrl.MakeDllRetCode(5007, DeviceCtrl.ERR_SYSTEM);
            }
            finally
            {
                if (true == DeviceCtrl.IsSuccess(iRes))
                {
                    sRet = ("OK");
                }
                else
                {
                    sRet = ("NG");
                }
                TimeSpan ts = DateTime.Now - dtCurrent;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), sRet));
            }
            return iRes;
        }

        /// <summary>
        /// Reads a register block through the cam_evr page and fills the four ref buffers from the
        /// first three table cells marked class="CssTdLJ": address, length and data, in page order.
        /// A missing marker, a malformed hex value or a failed request throws inside the try, and
        /// the error is returned as a code.
        /// </summary>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            int iRes = DeviceCtrl.ERR_NO;
            string sRet = null;
            int ix1;
            string strRes;
            int iPos;
            int iStrPos;
            int iAdrLen;
            int iSizeLen;
            byte[] sRetBuf;
            byte[] bRet2;
            string strTemp;
            ushort iTemp;
            DateTime dtCurrent = System.DateTime.Now;
            try
            {
                WebResult webRes = null;
                ProtocolHttp http = new ProtocolHttp(
                    ipAddr,
                    HttpPortNo,
                    AdminUserName,
                    AdminPassword);

                // The query is fixed, so every call reads the same block. A non-success status is
                // thrown under 5007.
                webRes = http.HttpGet("/cgi-bin/cam_evr?mode=re&add=0213&size=0E", ProtocolCommon.ResponseTypes.STRING);
                if (!http.IsSuccess(webRes.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, webRes.StatusCode));
                }	// end if

                // Copy of the response text that the parsing below works on.
                strRes = string.Copy(webRes.ResponseString);
                iPos = 0;
                System.Text.Encoding enc = Encoding.UTF8;
                // 宛先アドレス(2Bytes) 
                iPos = strRes.IndexOf("class=\"CssTdLJ\">");
                // 16 is the length of the marker class="CssTdLJ">, so iStrPos points at the first
                // character of the cell text. The cell text ends at the next '<'.
                iStrPos = iPos + 16;
                iAdrLen = strRes.IndexOf("<", iStrPos) - iStrPos;

                // The hex text is parsed as short and then cast, so values above 7FFF still fit,
                // e.g. "FFFF" parses to -1 and becomes 65535.
                iTemp = (ushort)short.Parse(strRes.Substring(iStrPos, iAdrLen), NumberStyles.AllowHexSpecifier);
                // BitConverter uses host byte order. The loop below reverses the bytes, which
                // gives big-endian on a little-endian host, e.g. cell "0213" gives 0x0213, bytes
                // {0x13,0x02}, reversed to {0x02,0x13}.
                bRet2 = BitConverter.GetBytes(iTemp);
                sRetBuf = new Byte[bRet2.Length];
                for (ix1 = 0; ix1 < sRetBuf.Length; ix1++)
                {
                    sRetBuf[ix1] = bRet2[bRet2.Length - ix1 - 1];
                }	// end for
                // The reversed two bytes become the address buffer.
                addData = sRetBuf;

                // データ長(2Bytes) 
                iPos = strRes.IndexOf("class=\"CssTdLJ\">", iPos + 1);
                // Each later search starts one past the previous marker, so the cells are taken in
                // page order.
                iStrPos = iPos + 16;
                iSizeLen = strRes.IndexOf("<", iStrPos) - iStrPos;

                iTemp = (ushort)short.Parse(strRes.Substring(iStrPos, iSizeLen), NumberStyles.AllowHexSpecifier);
                bRet2 = BitConverter.GetBytes(iTemp);
                // Unlike the address, the size stays in host byte order, e.g. cell "0E" gives
                // {0x0E,0x00} on a little-endian host.
                sizeData = bRet2;

                // データ 
                iPos = strRes.IndexOf("class=\"CssTdLJ\">", iPos + 1);
                iStrPos = iPos + 16;
                int iLen = strRes.IndexOf("<", iStrPos) - iStrPos;

                 // The data cell's text is returned as its UTF-8 bytes and is not decoded from
                 // hex, e.g. cell "0A1B" yields the four bytes of those four characters.
                 strTemp = strRes.Substring(iStrPos, iLen);
                sRetBuf = new Byte[enc.GetByteCount(strTemp)];
                sRetBuf = enc.GetBytes(strTemp);
                resData = sRetBuf;

                // 応答データ数
                bRet2 = BitConverter.GetBytes(iTemp = (ushort)short.Parse(string.Format("01"), NumberStyles.AllowHexSpecifier));
                // numData always reports one response: the bytes of 1 in host order, {0x01,0x00}
                // on a little-endian host.
                numData = bRet2;

                // Success is set only after all four buffers were assigned. An earlier exception
                // leaves the later buffers as the caller passed them.
                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exAc)
            {
                WriteAppLog(exAc);
                iRes = exAc.ErrorCode;
            }
            catch (Exception exx)
            {
                WriteAppLog(exx);
                iRes = DeviceCtrl.MakeDllRetCode(5007, DeviceCtrl.ERR_SYSTEM);
            }
            finally
            {
                if (true == DeviceCtrl.IsSuccess(iRes))
                {
                    sRet = ("OK");
                }
                else
                {
                    sRet = ("NG");
                }
                TimeSpan ts = DateTime.Now - dtCurrent;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), sRet));
            }
            return iRes;
        }

        /// <summary>
        /// 付加設定情報1取得データ解析
        /// </summary>
        /// <param name="strSetData">アップロードデータ</param>
        /// <param name="iCGIhttpMethod"></param>
        /// <param name="strCGIName"></param>
        /// <param name="strCGIParm"></param>
        /// <returns>結果コード</returns>
        protected override int Setdata1ParamToUpload(
            string strSetData,
            ref int[] iCGIhttpMethod,
            ref string[] strCGIName,
            ref string[] strCGIParm)
        {
            int iRes = DeviceCtrl.ERR_NO;
            string sRet = "NG";
            // Incremented once per CGI group added below.
            int idx = 0;
            int ix1, ix2, ix3;
            int icount = 0;
            // Collects name=value pairs for the group being built. It is cleared after each group
            // is stored, so groups do not mix.
            List<string> strCGIParmlist = new List<string>();
            List<int> strCGIhttpMethod = new List<int>();
            List<string> strTargetCgi = new List<string>();    // 送信先
            List<string> strUploadParm = new List<string>();  // Parm
            string strWk = null;
            string strShtmp = null; 
            string strTemp = null;
            string strBWMode = null;
            string strPrvMask = null;
            string strVmdArea = null;
            DateTime dtCurrent = System.DateTime.Now;

            try
            {
                #region /cgi-bin/image_adjust
                // IMAGE SENSORS
                for (ix1 = 0; ix1 < IMAGE_ADJUST_306_TBL.Length; ix1++)
                {
                    // Search positions are reset for each tag. Every tag is searched from the
                    // start of the text.
                    ix2 = 0;
                    ix3 = 0; icount = 0;

                    // "BW," must match at a line start, because it also occurs inside "CLBW,". The
                    // loop walks successive matches until one is preceded by a newline.
                    if (IMAGE_ADJUST_306_TBL[ix1] == "BW,"){
                        for(;;){
                        // Stops once the search position has passed the end of the text.
                        if(ix2 > strSetData.Length){
                            break;
                        }
                        ix2 = strSetData.IndexOf(IMAGE_ADJUST_306_TBL[ix1], ix2);

                        if(ix2 < 0){
                            break;
                        }

                        // A match at position 0 has no preceding character and counts as a line
                        // start.
                        strWk = (0 == ix2) ? "\n" : strSetData.Substring(ix2 - 1, 1);
                        if(strWk == "\n"){
                            // Skips the tag, comma included, and the opening quote, e.g. BW,"2" at
                            // position p gives ix3 = p+4, the index of the 2.
                            ix3 = ix2 + IMAGE_ADJUST_306_TBL[ix1].Length+1;
                        
                            // CGIパラメータ値格納
                            icount = strSetData.IndexOf("\n",ix3)  - 2 - ix3; // -2　は、改行分*同上および \r*同上
                            // Without a following newline (last line), the value runs to the
                            // closing quote instead.
                            if (0 > icount)
                            {
                                icount = strSetData.IndexOf("\"", ix3) - ix3;
                            }	// end if
                            strBWMode = strSetData.Substring(ix3, icount);
                            // Only the first line-start match is used.
                            strCGIParmlist.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_306_TBL[ix1], strBWMode));
                            break;
                        }
                        // Not at a line start: search again from the next character.
                        ix2 = ix2 + 1;
                        }
                        // The generic first-occurrence search below is skipped for this tag.
                        continue;
                    }
                          
                    // 該当するタグを探す
                    ix2 = strSetData.IndexOf(IMAGE_ADJUST_306_TBL[ix1], 0);
                    // Only the first occurrence anywhere in the text is used, with no line-start
                    // check.
                    if (0 <= ix2)
                    {
                        // Skips the tag, the comma and the opening quote. With WDR,"1" followed by
                        // \r\n at position 0: ix3 = 5, the "\n" is at 8, icount = 8-2-5 = 1, the
                        // value is "1" and the pair is sd=1.
                        ix3 = ix2 + IMAGE_ADJUST_306_TBL[ix1].Length + 2;
                        
                        // CGIパラメータ値格納
                        icount = strSetData.IndexOf("\n",ix3)  - 2 - ix3; // -2　は、改行分*同上および \r*同上
                        // If no "\n" follows the tag (the last line), icount is negative and the
                        // value runs to the closing quote instead.
                        if (0 > icount)
                        {
                            icount = strSetData.IndexOf("\"", ix3) - ix3;
                        }	// end if
                        // Substring throws when icount is still negative (neither a newline nor a
                        // closing quote follows), and the generic catch turns that into a system
                        // error.
                        strShtmp = strSetData.Substring(ix3, icount);
                        strCGIParmlist.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_306_TBL[ix1], strShtmp));
                    }	// end if
                }	// end for

                // CGIパラメータがある場合のみ付加する
                if (0 < strCGIParmlist.Count)
                {
                    // CGIセットリストに詰め込む（image_adjust）
                    idx = idx + 1;
                    // The image_adjust group is three POSTs in order: get_camdetail with
                    // picture=detail, then image_adjust twice with the same combined pairs.
                    strCGIhttpMethod.Add(1);
                    // Format with an empty argument array returns the literal text, since the path
                    // has no placeholders.
                    object[] oNull = { };
                    strTargetCgi.Add(string.Format("/cgi-bin/get_camdetail",oNull));
                    object[] oCamDetail = { };
                    strUploadParm.Add(string.Format("picture=detail", oCamDetail));
                    strCGIhttpMethod.Add(1);
                    object[] oImageAdjust = { };
                    strTargetCgi.Add(string.Format("/cgi-bin/image_adjust", oImageAdjust));
                    // CombainCGIParms joins the collected pairs into one parameter string.
                    strUploadParm.Add(CombainCGIParms(strCGIParmlist));

                    strCGIhttpMethod.Add(1);
                    object[] oImageTransParm = { };
                    strTargetCgi.Add(string.Format("/cgi-bin/image_adjust", oImageTransParm));
                    strUploadParm.Add(CombainCGIParms(strCGIParmlist));

                    // Cleared so the privacy pairs start from an empty list.
                    strCGIParmlist.Clear();
                }	// end if
                #endregion

                #region /cgi-bin/privacymode
                // プライバシーマスク
                for (ix1 = 0; ix1 < PRIVACYMODE_306_TBL.Length; ix1++)
                {
                    // Same first-occurrence search as image_adjust, over the privacy tags.
                    ix2 = 0;
                    ix3 = 0; icount = 0;

                    // 該当するタグを探す
                    ix2 = strSetData.IndexOf(PRIVACYMODE_306_TBL[ix1], 0);
                    if (0 <= ix2)
                    {
                        // Skips the tag, the comma and the opening quote, as in the image_adjust
                        // loop.
                        ix3 = ix2 + PRIVACYMODE_306_TBL[ix1].Length + 2;
                        
                        // CGIパラメータ値格納
                        icount = strSetData.IndexOf("\n",ix3)  - 2 - ix3; // -2　は、改行分*同上および \r*同上
                        if (0 > icount)
                        {
                            icount = strSetData.IndexOf("\"", ix3) - ix3;
                        }	// end if
                        strPrvMask = strSetData.Substring(ix3, icount);
                        // Each found tag adds its paired name from PRIVACYMODE_PARAM_306_TBL.
                        strCGIParmlist.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_306_TBL[ix1], strPrvMask));
                    }	// end if
                }	// end for

                // CGIパラメータがある場合のみ付加する
                if (0 < strCGIParmlist.Count)
                {
                    // CGIセットリストに詰め込む（privacymode）
                    idx = idx + 1;
                    strCGIhttpMethod.Add(1);
                    object[] oPrivacyMode = { };
                    strTargetCgi.Add(string.Format("/cgi-bin/privacymode", oPrivacyMode));
                    // The privacy pairs go out together in one POST.
                    strUploadParm.Add(CombainCGIParms(strCGIParmlist));
                    // Cleared so the motion detection pairs start from an empty list.
                    strCGIParmlist.Clear();
                }	// end if
                #endregion
                #region /cgi-bin/back_focus
                // 白黒　*特殊処理　モードのほかにパラメータがついているため
                ix2 = 0;
                ix3 = 0; icount = 0;

                // 該当するタグを探す
                ix2 = strSetData.IndexOf("CLBW", 0);
                // CLBW is looked up directly. ix3 = ix2 + 6 skips "CLBW", the comma and the
                // opening quote.
                if (0 <= ix2)
                {
                    ix3 = ix2 + 6;
                    
                    // CGIパラメータ値格納
                    icount = strSetData.IndexOf("\n",ix3)  - 2 - ix3; // -2　は、改行分*同上および \r*同上
                    if (0 > icount)
                    {
                        icount = strSetData.IndexOf("\"", ix3) - ix3;
                    }	// end if
                    strTemp = strSetData.Substring(ix3, icount);
                        
                    // CGIセットリストに詰め込む（back_focus）
                    idx = idx + 1;
                    strCGIhttpMethod.Add(1);
                    object[] oBackFoucus = { };
                    strTargetCgi.Add(string.Format("/cgi-bin/back_focus", oBackFoucus));                    
                    // This value is sent on its own to back_focus as cl_bw.
                    strUploadParm.Add(string.Format("cl_bw={0}",strTemp));
                }	// end if
                #endregion

                #region /cgi-bin/set_vmdarea
                // 動体検知設定
                for (ix1 = 0; ix1 < VMDAREA_306_TBL.Length; ix1++)
                {
                    ix2 = 0;
                    ix3 = 0; icount = 0;

                    // 該当するタグを探す
                    ix2 = strSetData.IndexOf(VMDAREA_306_TBL[ix1], 0);
                    if (0 <= ix2)
                    {
                        // Skips the tag, the comma and the opening quote, as in the loops above.
                        ix3 = ix2 + VMDAREA_306_TBL[ix1].Length + 2;
                        
                        // CGIパラメータ値格納
                        icount = strSetData.IndexOf("\n", ix3) - 2 - ix3; // -2　は、改行分*同上および \r*同上
                        if (0 > icount)
                        {
                            icount = strSetData.IndexOf("\"", ix3) - ix3;
                        }	// end if
                        
                        // An empty value between the quotes gives icount 0, and it is then widened
                        // to two characters before the substring is taken.
                        if (0 == icount)
                        {
                            icount = 2;
                        }	                        

                        strVmdArea = strSetData.Substring(ix3, icount);
                        strCGIParmlist.Add(string.Format("{0}={1}", VMDAREA_PARAM_306_TBL[ix1], strVmdArea));
                    }	// end if
                }	// end for

                // CGIパラメータがある場合のみ付加する
                if (0 < strCGIParmlist.Count)
                {
                    // CGIセットリストに詰め込む（set_vmdarea）
                    idx = idx + 1;
                    strCGIhttpMethod.Add(1);
                    object[] oVmdArea = { };
                    strTargetCgi.Add(string.Format("/cgi-bin/set_vmdarea", oVmdArea));
                    // All motion detection pairs found go out in one set_vmdarea POST.
                    strUploadParm.Add(CombainCGIParms(strCGIParmlist));
                    strCGIParmlist.Clear();
                }	// end if
                #endregion
                // idx counts sections, not entries, and is only compared with zero. With no
                // recognised tag, empty arrays are handed back.
                if (0 < idx)
                {
                    // ToArray gives arrays of equal length, one element per request, in the order
                    // the groups were added.
                    iCGIhttpMethod = strCGIhttpMethod.ToArray();
                    strCGIName = strTargetCgi.ToArray();
                    strCGIParm = strUploadParm.ToArray();
                }	// end if
                else
                {
                    // Empty arrays, not null, so callers see zero entries.
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }	// end if

                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exAc)
            {
                WriteAppLog(exAc);
                iRes = exAc.ErrorCode;
            }
            catch (Exception exx)
            {
                WriteAppLog(exx);
                // Any exception, e.g. from a substring with a negative length, is reported as a
                // system error under ERR_HTTP, and the ref arrays keep the values they had on
                // entry.
                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_HTTP, DeviceCtrl.ERR_SYSTEM);
            }
            finally
            {
                if (true == DeviceCtrl.IsSuccess(iRes))
                {
                    sRet = ("OK");
                }
                else
                {
                    sRet = ("NG");
                }
                TimeSpan ts = DateTime.Now - dtCurrent;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
                    ts.TotalSeconds, sRet));
            }
            return iRes;
        }
        /// <summary>
        /// 付加設定情報2取得データ解析
        /// </summary>
        /// <param name="strSetData">アップロードデータ</param>
        /// <param name="iCGIhttpMethod"></param>
        /// <param name="strCGIName"></param>
        /// <param name="strCGIParm"></param>
        /// <param name="breboot"></param>
        /// <returns>結果コード</returns>
        protected override int Setdata2ParamToUpload(
            string strSetData,
            ref int[] iCGIhttpMethod,
            ref string[] strCGIName,
            ref string[] strCGIParm,
            ref bool[] breboot,
            CamNetworkInfo camNwInfo)
        {
            int iRes = DeviceCtrl.ERR_NO;
            string sRet = "NG";
            int ix2 = 0, ix3 = 0, idx = 0;
            int icount = 0;
            List<int> strCGIhttpMethod = new List<int>();
            List<string> strTargetCgi = new List<string>();    // 送信先
            List<string> strUploadParm = new List<string>();  // Parm
            // Parallel reboot flags, one per queued request, read by UploadSetdata2.
            List<bool> rebootMode = new List<bool>();


            string strWk = null;
            string strBWMode = null;
            string strSpuprate = null;
            DateTime dtCurrent = System.DateTime.Now;
            try
            {
                #region 配信帯域
                // 白黒モード時
                ix2 = 0;
                // BWC must start a line, so matches inside longer tags are skipped. The loop walks
                // successive matches until one is preceded by a newline.
                while (ix2 <= strSetData.Length){
                    ix2 = strSetData.IndexOf("BWC", ix2);
                    if(ix2 < 0){
                        break;
                    }

                    strWk = (0 == ix2) ? "\n" : strSetData.Substring(ix2 - 1, 1);
                    if(strWk == "\n"){
                        // Skips "BWC", the comma and the opening quote.
                        ix3 = ix2 + 5;

                        icount = strSetData.IndexOf("\n",ix3)  - 2 - ix3; // -2　は、改行分*同上および \r*同上
                        if (0 > icount)
                        {
                            icount = strSetData.IndexOf("\"", ix3) - ix3;
                        }	// end if
                        strBWMode = strSetData.Substring(ix3, icount);
                        
                        // CGIセットリストに詰め込む
                        idx = idx + 1;
                        strCGIhttpMethod.Add(1);
                        object[] oBandWidth = { };
                        strTargetCgi.Add(string.Format("/cgi-bin/set_bandwidth",oBandWidth));
                        strUploadParm.Add(string.Format("bandwidth={0}",strBWMode));
                        // A bandwidth change is not followed by a reboot wait.
                        rebootMode.Add(false);
                        // Only the first line-start match is used.
                        break;
                    }
                    ix2 = ix2 + 1;
                }	// end while
                #endregion

                #region ネットワーク速度
                // 該当するタグを探す
                ix2 = 0;
                ix3 = 0; icount = 0;

                // SPEED is taken from its first occurrence anywhere, with no line-start check.
                ix2 = strSetData.IndexOf("SPEED", 0);
                if (0 <= ix2)
                {
                    // Skips "SPEED", the comma and the opening quote.
                    ix3 = ix2 + 7;
                    
                    // CGIパラメータ値格納
                    icount = strSetData.IndexOf("\n",ix3)  - 2 - ix3; // -2　は、改行分*同上および \r*同上
                    if (0 > icount)
                    {
                        icount = strSetData.IndexOf("\"", ix3) - ix3;
                    }	// end if
                    strSpuprate = strSetData.Substring(ix3, icount);

                    // The speed is queued only when it differs from camNwInfo's current speed, so
                    // camNwInfo must be non-null whenever a SPEED tag is present. An equal value
                    // adds nothing.
                    if (strSpuprate != camNwInfo.GetNetworkSpeed)
                    {
                        // CGIセットリストに詰め込む
                        idx = idx + 1;
                        strCGIhttpMethod.Add(1);
                        object[] oNetwork = { };
                        strTargetCgi.Add(string.Format("/cgi-bin/network", oNetwork));
                        strUploadParm.Add(string.Format("speed={0}", strSpuprate));
                        // A speed change is flagged so UploadSetdata2 waits for a restart after
                        // sending it.
                        rebootMode.Add(true);
                    }	// end if
                }	// end if
                #endregion
                // When nothing was queued, the ref arrays are left as the caller passed them.
                // UploadSetdata2 passes null and treats that as no entries.
                if (0 < idx)
                {
                    iCGIhttpMethod = strCGIhttpMethod.ToArray();
                    strCGIName = strTargetCgi.ToArray();
                    strCGIParm = strUploadParm.ToArray();
                    breboot = rebootMode.ToArray();
                }	// end if
                
                // Success is returned whether or not any request was queued.
                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exAc)
            {
                WriteAppLog(exAc);
                iRes = exAc.ErrorCode;
            }
            catch (Exception exx)
            {
                WriteAppLog(exx);
                iRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_HTTP, DeviceCtrl.ERR_SYSTEM);
            }
            finally
            {
                if (true == DeviceCtrl.IsSuccess(iRes))
                {
                    sRet = ("OK");
                }
                else
                {
                    sRet = ("NG");
                }
                TimeSpan ts = DateTime.Now - dtCurrent;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
                    ts.TotalSeconds, sRet));
            }
            return iRes;
        }
        #endregion

        #region CreateDeviceValTable

        #region 音量の被テーブルを生成
        /// <summary>
        /// 音量を表すデバイスデータテーブルの生成を行います
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            // This model keeps the base class's table.
            base.CreateDeviceValTableAudioSens();
        }
        #endregion

        #region JPEG解像度テーブルを生成
        /// <summary>
        /// JPEG解像度を表すデバイスデータテーブルの生成を行います
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            // This model keeps the base class's table.
            base.CreateDeviceValTableJpegResolution();
        }
        #endregion

        #region MPEG解像度テーブルを生成
        /// <summary>
        /// MPEG/MPEG2解像度を表すデバイスデータテーブルの生成を行います
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            // This model keeps the base class's table.
            base.CreateDeviceValTableMpegResolution();
        }
        #endregion

        #region MPEG送信優先テーブルを生成
        /// <summary>
        /// MPEG/MPEG2送信優先を表すデバイスデータテーブルの生成を行います(SP306タイプのカメラ用仕様)
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            // ContainsKey is compared with this constant true, so the branch below is a plain
            // contains test.
            const bool bIsUse = true;

            // Maps each selection index one-to-one to a device value: 0 to 0 and 1 to 1.
            Dictionary<int, object> dcmDataValParam = new Dictionary<int, object>();
            dcmDataValParam.Add(0, 0);
            dcmDataValParam.Add(1, 1);

            // Replaces any table the base class already stored under this key, otherwise adds it,
            // so the key always ends up holding this table.
            if (bIsUse == m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegTransmissionPriority))
            {
                m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegTransmissionPriority] = dcmDataValParam;
            }
            else
            {
                m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegTransmissionPriority, dcmDataValParam);
            }	// end if
        }
        #endregion

        #region MPEGフレームレートテーブルを生成
        /// <summary>
        /// MPEGフレームレートを表すデバイスデータテーブルの生成を行います
        /// SP306用
        /// Index 0 : 1fps
        /// Index 1 : 3fps
        /// Index 2 : 5fps
        /// Index 3 : 7.5fps
        /// Index 4 : 10fps
        /// Index 5 : 15fps
        /// Index 6 : 20fps
        /// Index 7 : 30fps
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            const bool bIsUse = true;

            // Keys are selection indexes and values are the fps text, e.g. index 3 gives "7.5".
            Dictionary<int, object> dcmDataValParam = new Dictionary<int, object>();
            dcmDataValParam.Add(0, "1");
            dcmDataValParam.Add(1, "3");
            dcmDataValParam.Add(2, "5");
            dcmDataValParam.Add(3, "7.5");
            dcmDataValParam.Add(4, "10");
            dcmDataValParam.Add(5, "15");
            dcmDataValParam.Add(6, "20");
            dcmDataValParam.Add(7, "30");

            // Replaces or adds the table under the frame rate key, the same way as the
            // transmission priority table.
            if (bIsUse == m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate))
            {
                m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegFramerate] = dcmDataValParam;
            }
            else
            {
                m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate, dcmDataValParam);
            }	// end if
        }
        #endregion

        #region MPEG配信帯域テーブルを生成
        /// <summary>
        /// MPEG配信帯域を表すデバイスデータテーブルの生成を行います
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            // This model keeps the base class's table.
            base.CreateDeviceValTableMpegBandwidth();
        }
        #endregion

        #region 動体検知レベルテーブルを生成
        /// <summary>
        /// 動体検知レベルを表すデバイスデータテーブルの生成を行います
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            // This model keeps the base class's table.
            base.CreateDeviceValTableVmdDetectSensitive();
        }
        #endregion

        #endregion

        #region CreateCgiText

        #region MPEG
        /// <summary>
        /// 設定対象のデバイスデータから、MPEGのCGIパラメータリストを作成します。
        /// </summary>
        /// <param name="deviceProperty">デバイスデータ</param>
        /// <param name="strCGITexts">設定用CGIリストのリストが戻ります</param>
        /// <returns>処理結果コードを戻します</returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref CgiTextList strCGITexts)
        {
            // 機種依存のアップロード対象外のアイテムはこの処理で落とされる(00.00.06 以降から性能向上の為)
            PropCamera cmrProp = (PropCamera)deviceProperty;
            // Returns 0 with no CGI text when the compression type is not an upload target for
            // this model.
            if (false == cmrProp.UploadTargetFlag[(int)DeviceCtrl.ePropItemIx.MPEG_COMPRESSION_TYPE]) { return 0; }

            // The stored compression type is cast to int and compared with the H264 enum value.
            int iNwMode = (int)cmrProp.GetValue((int)DeviceCtrl.ePropItemIx.MPEG_COMPRESSION_TYPE);

            // H264の時はCGI名称をかえる
            if ((int)DeviceCtrl.eValMpegCType.H264 == iNwMode)
            {
                // Switches this instance's CGI tables before the base class builds the text. The
                // switch stays in effect afterwards, and nothing in this class switches back.
                ChangeToMpegH264CGI();
            }	// end if

            // The base class builds the actual CGI entries with whichever names are now in the
            // tables.
            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        }
        /// <summary>
        /// Works like CreateCgiTextMpeg for the second MPEG stream. The H.264 switch reads the same
        /// MPEG_COMPRESSION_TYPE item.
        /// </summary>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref CgiTextList strCGITexts)
        {
            PropCamera cmrProp = (PropCamera)deviceProperty;
            if (false == cmrProp.UploadTargetFlag[(int)DeviceCtrl.ePropItemIx.MPEG_COMPRESSION_TYPE]) { return 0; }

            int iNwMode = (int)cmrProp.GetValue((int)DeviceCtrl.ePropItemIx.MPEG_COMPRESSION_TYPE);

            if ((int)DeviceCtrl.eValMpegCType.H264 == iNwMode)
            {
                ChangeToMpegH264CGI();
            }	// end if

            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        }
        #endregion

        #region JPEG合成
        /// <summary>
        /// 設定対象のデバイスデータから、JPEGのCGIパラメータリストを作成します。
        /// </summary>
        /// <param name="deviceProperty">デバイスデータ</param>
        /// <param name="strCGITexts">設定用CGIリストのリストが戻ります</param>
        /// <returns>処理結果コードを戻します</returns>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref CgiTextList strCGITexts)
        {
            PropCamera cmrProp = (PropCamera)deviceProperty;
            if (false == cmrProp.UploadTargetFlag[(int)DeviceCtrl.ePropItemIx.JPEG_IMAGE_CAPTURE_MODE]) { return 0; }
            // Also returns 0 when the property is not supported for cmrProp's model number.
            if (false == cmrProp.IsSupportProperty(cmrProp.ModelNo, (int)DeviceCtrl.ePropItemIx.JPEG_IMAGE_CAPTURE_MODE))
            {
                return 0;
            }	// end if 
            int iMode = (int)cmrProp.GetValue((int)DeviceCtrl.ePropItemIx.JPEG_IMAGE_CAPTURE_MODE);

            // Reads the camera's current settings through the shared m_httpCamControl client. This
            // method has no catch, so a failure throws an AdminConsoleException to the caller.
            WebResult wRes = m_httpCamControl.HttpGet("/cgi-bin/setdata", ProtocolCommon.ResponseTypes.STRING);
            if (false == m_httpCamControl.IsSuccess(wRes.StatusCode))
            {
                throw new AdminConsoleException(wRes.StatusCode);
            }	// end if 

            string strText = wRes.ResponseString;
            string strLabel;
            string strValue;

            // 現在の画像キャプチャモード
            strLabel = "IMAGESELECT,\"";
            // The value after IMAGESELECT," is used to skip the upload when the camera already has
            // the requested mode.
            strValue = GetKeywordString(strLabel, strText, true);
            if (false == string.IsNullOrEmpty(strValue))
            {
                string strPrvMode = string.Empty;

                // 1.3Mピクセル = 0
                // 3Mピクセル   = 1
                if ((int)DeviceCtrl.eValJpegIcMode.SXGA == iMode)
                {
                    strPrvMode = "1.3m";
                }
                else if ((int)DeviceCtrl.eValJpegIcMode.QXGA == iMode)
                {
                    strPrvMode = "3m";
                }
                else
                {
                    strPrvMode = string.Empty;
                }	// end if

                // Compares the start of the current value case-insensitively, e.g. current "3m"
                // with QXGA requested returns 0. For any mode other than SXGA or QXGA strPrvMode
                // is empty, IndexOf of an empty string returns 0, and the method returns without
                // CGI text whenever IMAGESELECT was read.
                if (0 == strValue.IndexOf(strPrvMode, StringComparison.CurrentCultureIgnoreCase))
                {
                    return 0;
                }	// end if
            }

            // 3Mピクセル時のクリッピング可否チェック
            if ((int)DeviceCtrl.eValJpegIcMode.QXGA == iMode)
            {
                // SDカード有効性チェック
                wRes = m_httpCamControl.HttpGet("/admin/setup_sdcard.html", ProtocolCommon.ResponseTypes.STRING);
                // The QXGA checks read four setup pages in turn. Each returns 16 when an expected
                // script variable is missing and 17 when a saving mode conflicts, before any CGI
                // text is added.
                if (false == m_httpCamControl.IsSuccess(wRes.StatusCode))
                {
                    throw new AdminConsoleException(wRes.StatusCode);
                }	// end if 

                // SDカード有効 = 1
                string strUse = FindKeywordByHtmlText(wRes.ResponseString, "var giUseSd =");
                if (true == string.IsNullOrEmpty(strUse))
                {
                    return 16;
                }	// end if
                // Strips semicolons and quotes so TryParse sees the bare number. A failed parse
                // leaves iWk at 0, which counts as disabled.
                strUse = strUse.Replace(";", string.Empty);
                strUse = strUse.Replace("\"", string.Empty);

                int iWk = 0;
                int.TryParse(strUse, out iWk);
                if (1 == iWk)
                {
                    // ローカル保存?
                    string strSd = FindKeywordByHtmlText(wRes.ResponseString, "var gsSdMode =");
                    if (true == string.IsNullOrEmpty(strSd))
                    {
                        return 16;
                    }	// end if
                    // Only the local SD saving mode is checked further for resolution.
                    if (0 <= strSd.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // 保存フレームサイズ( 0x140 = クリッピング不可候補)
                        strSd = FindKeywordByHtmlText(wRes.ResponseString, "var sResolution =");
                        if (true == string.IsNullOrEmpty(strSd))
                        {
                            return 16;
                        }	// end if
                        strSd = strSd.Replace(";", string.Empty);
                        strSd = strSd.Replace("\"", string.Empty);

                        iWk = 0;
                        int.TryParse(strSd, out iWk);
                        // 320 is the 0x140 named in the comment above.
                        if (320 == iWk)
                        {
                            // SDカード I/F設定:ローカル保存で保存解像度が3Mピクセルの時はクリッピング不可
                            return 17;
                        }	// end if
                    }	// end if
                }	// end if

                // FTP情報表示
                wRes = m_httpCamControl.HttpGet("/admin/setup_tcftp.html", ProtocolCommon.ResponseTypes.STRING);
                if (false == m_httpCamControl.IsSuccess(wRes.StatusCode))
                {
                    throw new AdminConsoleException(wRes.StatusCode);
                }	// end if

                // FTPサーバ保存有効 = 1
                string strFtpa = FindKeywordByHtmlText(wRes.ResponseString, "var iTimerCtr =");
                // iTimerCtr equal to 1 is read as FTP saving being enabled, which triggers the
                // resolution check.
                if (true == string.IsNullOrEmpty(strFtpa))
                {
                    return 16;
                }	// end if
                strFtpa = strFtpa.Replace(";", string.Empty);
                strFtpa = strFtpa.Replace("\"", string.Empty);

                iWk = 0;
                int.TryParse(strFtpa, out iWk);
                if (1 == iWk)
                {
                    // 保存フレームサイズ( 0x140 = 1.3Mピクセルから3Mピクセルのクリッピング不可候補)
                    strFtpa = FindKeywordByHtmlText(wRes.ResponseString, "var iResolution =");
                    if (true == string.IsNullOrEmpty(strFtpa))
                    {
                        return 16;
                    }	// end if
                    strFtpa = strFtpa.Replace(";", string.Empty);
                    strFtpa = strFtpa.Replace("\"", string.Empty);

                    iWk = 0;
                    int.TryParse(strFtpa, out iWk);
                    // Same 320 (0x140) resolution test as on the SD card page.
                    if (320 == iWk)
                    {
                        // FTP情報表示:FTPサーバ保存で保存解像度が3Mピクセルの時はクリッピング不可
                        return 17;
                    }	// end if
                }	// end if

                // 動体アラーム画像送信モードチェック
                wRes = m_httpCamControl.HttpGet("/cgi-bin/get_alarm", ProtocolCommon.ResponseTypes.STRING);
                if (false == m_httpCamControl.IsSuccess(wRes.StatusCode))
                {
                    throw new AdminConsoleException(wRes.StatusCode);
                }	// end if

                // 動体アラーム画像送信モード:FTP画像転送 = 1
                string strFtpAlarm = FindKeywordByHtmlText(wRes.ResponseString, "var iFtpAlarm =");
                // The alarm page must define iFtpAlarm, otherwise 16 is returned.
                if (true == string.IsNullOrEmpty(strFtpAlarm))
                {
                    return 16;
                }	// end if
                strFtpAlarm = strFtpAlarm.Replace(";", string.Empty);
                strFtpAlarm = strFtpAlarm.Replace("\"", string.Empty);

                iWk = 0;
                int.TryParse(strFtpAlarm, out iWk);
                if (1 == iWk)
                {
                    // 動体アラーム送信で保存解像度が3Mピクセルの時はクリッピング不可
                    strFtpAlarm = FindKeywordByHtmlText(wRes.ResponseString, "var sResolution =");
                    if (true == string.IsNullOrEmpty(strFtpAlarm))
                    {
                        return 16;
                    }	// end if
                    strFtpAlarm = strFtpAlarm.Replace(";", string.Empty);
                    strFtpAlarm = strFtpAlarm.Replace("\"", string.Empty);

                    iWk = 0;
                    int.TryParse(strFtpAlarm, out iWk);
                    // Same 320 (0x140) test on the alarm page's resolution.
                    if (320 == iWk)
                    {
                        return 17;
                    }	// end if
                }	// end if

                // 定周期画像送信モードチェック
                // 定周期画像送信モード:FTP画像送信 = 1
                wRes = m_httpCamControl.HttpGet("/admin/setup_system.html", ProtocolCommon.ResponseTypes.STRING);
                if (false == m_httpCamControl.IsSuccess(wRes.StatusCode))
                {
                    throw new AdminConsoleException(wRes.StatusCode);
                }	// end if
                strText = wRes.ResponseString;

                // sPriority equal to 1 on the system page selects the periodic FTP sending check.
                string strPriority = FindKeywordByHtmlText(strText, "var sPriority =");
                if (true == string.IsNullOrEmpty(strPriority))
                {
                    return 16;
                }	// end if
                strPriority = strPriority.Replace(";", string.Empty);
                strPriority = strPriority.Replace("\"", string.Empty);

                iWk = 0;
                int.TryParse(strPriority, out iWk);
                if (1 == iWk)
                {
                    // 画像送信タイプがJPEGの時はクリッピング不可
                    string strKind = FindKeywordByHtmlText(strText, "var skind =");
                    if (true == string.IsNullOrEmpty(strKind))
                    {
                        return 16;
                    }	// end if
                    // Any sending kind containing "jpeg", compared case-insensitively, blocks the
                    // mode change.
                    if (0 <= strKind.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // JPEG送信
                        return 17;
                    }	// end if
                }	// end if
            }	// end if

            // CGIテキスト設定
            string strParm = string.Empty;
            // The JPEG resolution parameter is always built with value 1, ahead of the capture
            // mode. A nonzero result is returned as is, with nothing added.
            int iMax = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, 1, ref strParm);
            if (0 != iMax) { return iMax; }

            CGIText cgiAdd = new CGIText();
            cgiAdd.CGIName = GetCgiName((int)CamCtrl.eCamParamKinds.CamParmJpegResolution);
            cgiAdd.CGIParm = strParm;
            strCGITexts.Add(cgiAdd);

            strParm = string.Empty;
            iMax = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, iMode, ref strParm);
            // An early return here leaves the resolution entry already added to strCGITexts.
            if (0 != iMax) { return iMax; }

            CGIText cgiAdd2 = new CGIText();
            cgiAdd2.CGIName = GetCgiName((int)CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode);
            cgiAdd2.CGIParm = strParm;
            strCGITexts.Add(cgiAdd2);

            // Two entries were added: the resolution, then the capture mode.
            return 0;
        }
        #endregion

        #region 動体検知エリア設定
        /// <summary>
        /// 設定対象のデバイスデータから、CGIパラメータを作成します。
        /// </summary>
        /// <param name="deviceProperty">デバイスデータ</param>
        /// <param name="strCGITexts">設定用CGIリストのリストが戻ります</param>
        /// <returns>処理結果コードを戻します</returns>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref CgiTextList strCGITexts)
        {
            // 機種依存のアップロード対象外のアイテムはこの処理で落とされる(00.00.06 以降から性能向上の為)
            PropCamera cmrProp = (PropCamera)deviceProperty;
            // Returns 0 with no CGI text when the area item is not an upload target.
            if (false == cmrProp.UploadTargetFlag[(int)DeviceCtrl.ePropItemIx.VMD_AREA]) { return 0; }

            // VMD_AREA有効・無効の値を読んでいる(00.00.06 以降から性能向上の為)
            if (false == ((bool)cmrProp.GetValue((int)DeviceCtrl.ePropItemIx.VMD_AREA)))
            {
                // A disabled VMD_AREA value means nothing is sent for the areas.
                return 0;
            }	// end if

            string strValue = null;
            List<string> strList = new List<string>();

            int iMax;
            int iTemp;
            // Number of area slots. It also bounds the state loop below, even when positions are
            // not supported.
            int iAreaCount = cmrProp.GetMaximumPropertyItemCount((int)DeviceCtrl.ePropItemIx.VMD_AREA_POSITION);

            if (true == cmrProp.IsSupportProperty(cmrProp.ModelNo, (int)DeviceCtrl.ePropItemIx.VMD_AREA_POSITION))
            {
                strValue = null;
                if (0 < iAreaCount)
                {
                    // ix2 is the 1-based area number passed to CreateCGIParm, while GetValue takes
                    // ix2-1, e.g. the first area is read at index 0 and sent as area 1.
                    for (int ix2 = 1;
                             ix2 - 1 < iAreaCount;
                             ix2++)
                    {
                        object oVal = cmrProp.GetValue((int)DeviceCtrl.ePropItemIx.VMD_AREA_POSITION, ix2 - 1);
                        // A null area is skipped entirely and adds no corner pairs.
                        if (null != oVal)
                        {
                            AlarmVmdArea conut = (AlarmVmdArea)oVal;

                            // 動体探知エリア ULX
                            iMax = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, ix2, conut.PosTopLeft.X, ref strValue);
                            // Any nonzero result ends the method at once, and nothing is added to
                            // strCGITexts.
                            if (0 != iMax) { return iMax; }
                            strList.Add(strValue);

                            // 動体探知エリア ULY
                            iMax = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, ix2, conut.PosTopLeft.Y, ref strValue);
                            if (0 != iMax) { return iMax; }
                            strList.Add(strValue);

                            // 動体探知エリア BRX
                            iMax = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, ix2, conut.PosBottomRight.X, ref strValue);
                            if (0 != iMax) { return iMax; }
                            strList.Add(strValue);

                            // 動体探知エリア BRY
                            iMax = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, ix2, conut.PosBottomRight.Y, ref strValue);
                            if (0 != iMax) { return iMax; }
                            strList.Add(strValue);
                        }	// end if
                    }	// end for
                }	// end if
            }	// end if

            if (true == cmrProp.IsSupportProperty(cmrProp.ModelNo, (int)DeviceCtrl.ePropItemIx.VMD_STATE))
            {
                strValue = null;
                // One state pair per area slot, numbered from 1, with null states skipped.
                for (int ix2 = 0; ix2 < iAreaCount; ix2++)
                {
                    object obj = cmrProp.GetValue((int)DeviceCtrl.ePropItemIx.VMD_STATE, ix2);
                    if (null != obj)
                    {
                        // 動体探知 状態
                        iMax = CreateCGIParm(
                            CamCtrl.eCamParamKinds.CamParmVmdState,
                            DeviceCtrl.eValueKinds.eValNumeric,
                            ix2 + 1,
                            ((bool)obj) ? 1 : 0,
                            ref strValue);
                        if (0 != iMax) { return iMax; }
                        strList.Add(strValue);
                    }	// end if
                }	// end for

                // Sensitivity is considered only when VMD_STATE is supported, and it is read once,
                // at index 0.
                if (true == cmrProp.IsSupportProperty(cmrProp.ModelNo, (int)DeviceCtrl.ePropItemIx.VMD_DETECT_SENSITIVE))
                {
                    object oVal = cmrProp.GetValue((int)DeviceCtrl.ePropItemIx.VMD_DETECT_SENSITIVE, 0);
                    if (null != oVal)
                    {
                        strValue = null;

                        // 動体探知 検知感度
                        iTemp = CreateCGIParm(
                                    CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive,
                                    (int)oVal,
                                    ref strValue);
                        if (0 != iTemp) { return iTemp; }
                        strList.Add(strValue);
                    }	// end if
                }	// end if
            }	// end if

            // One set_vmdarea entry carries all collected pairs. It is added even when strList is
            // empty, e.g. when neither positions nor states are supported.
            CGIText cgiAdd = new CGIText();
            cgiAdd.CGIName = GetCgiName((int)CamCtrl.eCamParamKinds.CamParmVmdArea);
            cgiAdd.CGIParm = CombainCGIParms(strList);
            strCGITexts.Add(cgiAdd);

            return 0;
        }
        #endregion

        #endregion

        #region H.264用CGI名称変更
        /// <summary>
        /// Rewrites this instance's CGI tables for H.264. Two entries of m_CgiNameTable get the
        /// set_h264 names, and the MPEG parameter formats get h264_ prefixes, each keeping a {0}
        /// placeholder that is filled with the value later. The rewritten tables are used by every
        /// later build on this instance.
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            m_CgiNameTable[8] = "set_h264";
            m_CgiNameTable[9] = "set_h264_2";

            // SP306 のh264は/cgi-bin/set_h264
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
        }
        #endregion
    }
}
