/*
 * Downloads a camera's setup data over HTTP CGI and, through virtual methods a derived class
 * overrides, its FTP and SD card files, mask data and repeated GetCamEvr rounds, then packs
 * everything into a .pcs file plus a UTF-8 text copy of the setup data. DownloadSetupFile_Multi
 * drives the sequence: it validates the arguments, fetches setdata, checks FTP access, starts the
 * camera's FTP server for the transfer when needed and stops it again, then loops GetCamEvr and
 * builds the file. Each helper catches its own exceptions and returns a DeviceCtrl.MakeDllRetCode
 * code, so the driver only checks IsSuccess and returns the first failure. Shared state lives in
 * fields: the admin credentials and HTTP port behind every ProtocolHttp, m_IPAddress, and the
 * m_GetCamEvrProcCnt/m_GetCamEvrProcFlg pair that steers the GetCamEvr loop.
 */
using System;
using System.Collections.Generic;

using System.Net;

using System.IO;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

using System.Diagnostics;
using System.Collections;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class CamCtrl : SACamControl
    {

        /// <summary>
        /// カメラ及びSDカード上にあるセットアップ情報を、指定したパスにダウンロードする。 
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strWinSavePath">ダウンロードパス</param>
        /// <param name="strWinSaveFileName">ファイル名</param>
        /// <param name="bKeepOpenFtpPort">FTPポートを開いたままにするフラグ</param>
        /// <param name="intSetVer">処理選択（2:Ver2形式）</param>
        /// <return>戻り値</return>
        protected int DownloadSetupFile_Multi(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bKeepOpenFtpPort, int intSetVer)
        {
            int ret = 0;

            string strInfo;
            byte[] setData = null;
            byte[] numData = null;
            byte[] addData = null;
            byte[] sizeData = null;
            byte[] evrData = null;
            int iretValue;

            CamNetworkInfo camNwInfo = null;

            // ファイル出力先
            string strOutputDir;

            // Each list collects one byte array per GetCamEvr round that returned that part, so
            // the lists can differ in length when a round leaves a part null.
            ArrayList numList;
            ArrayList addList;
            ArrayList sizeList;
            ArrayList evrList;
            try
            {
                #region CGI実施

                numList = new ArrayList();
                addList = new ArrayList();
                sizeList = new ArrayList();
                evrList = new ArrayList();

                // ファイル名等チェック
                if (true == string.IsNullOrEmpty(strWinSavePath))
                {
                    // An empty path, a missing directory, a null address and a bad address all
                    // throw the same (5007, 5001) code, which the first catch below returns as
                    // ErrorCode.
                    throw (new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5001)));
                }
                if (!(Directory.Exists(strWinSavePath)))
                {
                    throw (new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5001)));
                }
                if (null == ipAddr)
                {
                    throw (new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5001)));
                }
                // && binds tighter than ||, so this rejects an IPv4 address whose IpValid check
                // returns non-zero, or any address that is neither IPv4 nor IPv6; IPv6 addresses
                // skip IpValid entirely.
                if ((System.Net.Sockets.AddressFamily.InterNetwork == ipAddr.AddressFamily) && (0 != AcCommon.CheckParam.IpValid((int)ipAddr.Address, 0, 0, 1)) ||
                    (System.Net.Sockets.AddressFamily.InterNetwork != ipAddr.AddressFamily) && (System.Net.Sockets.AddressFamily.InterNetworkV6 != ipAddr.AddressFamily))
                {
                    throw (new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5001)));
                }

                // Stored before any camera call, so the field holds this address even when a later
                // step fails.
                this.m_IPAddress = ipAddr;

                // 1. セットアップ情報取得
                iretValue = GetSetdata(ipAddr, ref setData);
                // GetSetdata has already logged and converted any failure, so its code is passed
                // back unchanged.
                if (DeviceCtrl.IsSuccess(iretValue) == false)
                {
                    return iretValue;
                }

                //1.1 FTPサービスの許可状態を確認する.
                iretValue = CheckedFTPpermission(ipAddr, ref camNwInfo);
                // On success camNwInfo has been created by CheckedFTPpermission; its CanAccessFtp
                // decides below whether this method starts the FTP server and must stop it again.
                if (DeviceCtrl.IsSuccess(iretValue) == false)
                {
                    return iretValue;
                }

                //FTPにアクセスできない場合は、 FTPサーバを起動する.
                if (false == camNwInfo.CanAccessFtp)
                {
                    // Passing 1 starts the server; it stays started only for the GetFTPInfo call
                    // and is stopped right after it, whether GetFTPInfo succeeds or fails.
                    iretValue = SetFTPserver(ipAddr, 1);
                    if (DeviceCtrl.IsSuccess(iretValue) == false)
                    {
                        return iretValue;
                    }
                }

                //1.2
                iretValue = GetFTPInfo(ipAddr, strWinSavePath, strWinSaveFileName, camNwInfo);
                if (DeviceCtrl.IsSuccess(iretValue) == false)
                {
                    // On failure the server is stopped with the stop result ignored, so the caller
                    // sees GetFTPInfo's code rather than the stop call's.
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        SetFTPserver(ipAddr, 0);
                    }
                    return iretValue;
                }

                if (false == camNwInfo.CanAccessFtp)
                {
                    //起動したFTPサーバを止める.
                    iretValue = SetFTPserver(ipAddr, 0);
                    // A failure to stop the server ends the download, even though the FTP transfer
                    // itself succeeded.
                    if (DeviceCtrl.IsSuccess(iretValue) == false)
                    {
                        return iretValue;
                    }
                }

                // 2. SD Card 上のセットアップ情報ファイルを転送する。
                iretValue = SDCardChangeCamera(ipAddr, strWinSavePath, strWinSaveFileName);
                if (DeviceCtrl.IsSuccess(iretValue) == false)
                {
                    return iretValue;
                }

                // 3. 付加情報転送
                iretValue = GetSetdata_Mask(ipAddr, ref setData);
                // GetSetdata_Mask receives the same setData array by ref, so whatever it leaves
                // there is what the PCS file and the saved CGI text use below. Its base version
                // returns (5007, 5017), so this step needs an override.
                if (DeviceCtrl.IsSuccess(iretValue) == false)
                {
                    return iretValue;
                }

                // 5.0 カメラ上の該当動体数を取得
                //取得した動体のCGIを上限65535まで,取得できるように対応する
                for (int proCnt = 0; proCnt < 65535; proCnt++)
                {
                    // The round index reaches GetCamEvr through this field, and the flag is
                    // cleared first so that the loop continues only when GetCamEvr sets it to
                    // true; at most 65535 rounds run. Example: if the flag is set in rounds 0 and
                    // 1 but not in round 2, three rounds run and each list holds up to three
                    // arrays.
                    this.m_GetCamEvrProcCnt = proCnt;
                    this.m_GetCamEvrProcFlg = false;

                    // 5.動体情報ファイル
                    iretValue = GetCamEvr(ipAddr, ref numData, ref addData, ref sizeData, ref evrData);
                    // The base GetCamEvr returns (5007, 5017), so the first round fails unless a
                    // derived class overrides it.
                    if (DeviceCtrl.IsSuccess(iretValue) == false)
                    {
                        // Counter and flag are reset on failure so the fields carry no round state
                        // into the next download.
                        this.m_GetCamEvrProcCnt = 0;
                        this.m_GetCamEvrProcFlg = false;
                        return iretValue;
                    }
                    // Only non-null parts are added, so a round that returns nothing for a part
                    // adds nothing to that list.
                    if (null != numData)
                    {
                        numList.Add(numData);
                    }
                    if (null != addData)
                    {
                        addList.Add(addData);
                    }
                    if (null != sizeData)
                    {
                        sizeList.Add(sizeData);
                    }
                    if (null != evrData)
                    {
                        evrList.Add(evrData);
                    }
                    // Cleared so that a round in which GetCamEvr leaves an output untouched
                    // doesn't add the previous round's array again.
                    numData = null;
                    addData = null;
                    sizeData = null;
                    evrData = null;
                    if (this.m_GetCamEvrProcFlg == false)
                    {
                        break;
                    }
                }

                // ダウンロードしたデータを加工しPCSファイルを作成する
                if (intSetVer != 2)
                {
                    // Any intSetVer other than 2, including the 1 that the four-argument overload
                    // passes, takes this first format.
                    iretValue = CreatePCSFile_Multi(strWinSavePath, strWinSaveFileName, ref setData, ref numList, ref addList, ref sizeList, ref evrList);
                }
                else
                {
                    iretValue = CreatePCSFile_MultiVer2(strWinSavePath, strWinSaveFileName, ref setData, ref numList, ref addList, ref sizeList, ref evrList);
                }
                if (DeviceCtrl.IsSuccess(iretValue) == false)
                {
                    return iretValue;
                }

                // ファイル出力先パス生成
                strOutputDir = Path.Combine(strWinSavePath, "ViewingData");
                // The ViewingData folder under the save path is created on first use; the save
                // path itself was checked to exist at the start.
                if (Directory.Exists(strOutputDir) == false)
                {
                    Directory.CreateDirectory(strOutputDir);
                }

                // Decodes the setup bytes as UTF-8 for the text copy; a null setData throws
                // ArgumentNullException here, which the general catch turns into (5007, 5002).
                string strSetdata = Encoding.UTF8.GetString(setData);
                AcForms.DiffControl umCtr = new AcForms.DiffControl();
                umCtr.SaveCGIFile(ipAddr.ToString(), strSetdata, strOutputDir, strWinSaveFileName);

                // datファイルは不要なので削除
                strInfo = string.Format("{0}.dat", strWinSaveFileName);
                // The same <name>.dat path that CreatePCSFile reads as startup data; it is removed
                // once the PCS and CGI outputs have been written.
                strInfo = System.IO.Path.Combine(strWinSavePath, strInfo);
                AcFileIO.FileCtrl.RemoveFile(strInfo);

                // Success is reported only after every step above, including the .dat removal
                // call, has returned.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

                #endregion CGI実施
            }
            catch (AcCommon.AdminConsoleException aex)
            {
                // A thrown AdminConsoleException keeps its own code, such as the (5007, 5001)
                // validation code; any other exception becomes (5007, 5002).
                AcCommon.SharedInstance.AppLog.Write(aex.ToString());
                ret = aex.ErrorCode;
            }
            catch (Exception ex)
            {
                AcCommon.SharedInstance.AppLog.Write(ex.ToString());
                ret = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }

            return ret;
        }
        /// <summary>
        /// カメラ及びSDカード上にあるセットアップ情報を、指定したパスにダウンロードする。 
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strWinSavePath">ダウンロードパス</param>
        /// <param name="strWinSaveFileName">ファイル名</param>
        /// <param name="bKeepOpenFtpPort">FTPポートを開いたままにするフラグ</param>
        /// <return>戻り値</return>
        protected int DownloadSetupFile_Multi(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bKeepOpenFtpPort)
        {
            // Fixes intSetVer at 1, which selects CreatePCSFile_Multi rather than the version 2
            // builder.
            return this.DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, bKeepOpenFtpPort, 1);
        }

        /// <summary>
        /// カメラのFTPサービス許可状態チェックを実施します.
        /// </summary>
        /// <param name="ipAddr">ターゲットカメラのIPアドレス</param>
        /// <param name="camNwInfo">ネットワーク情報オブジェクト</param>
        /// <returns></returns>
        protected int CheckedFTPpermission(IPAddress ipAddr, ref CamNetworkInfo camNwInfo)
        {
            int ret = 0;
            string strRet;

            // dt marks the start time for the elapsed seconds that the finally block reports.
            DateTime dt = DateTime.Now;
            try
            {
                //予期しない例外をここで抑え込む.
                ProtocolHttp ph;
                string strPassword = m_strAdminPassword;
                string strUsername = m_strAdminUserName;
                int iportNo = m_nHttpPortNo;
                // Every CGI helper here builds its own ProtocolHttp from the admin user name,
                // password and HTTP port fields, so these must be set before any of them runs.
                ph = new ProtocolHttp(ipAddr, iportNo, strUsername, strPassword);

                // The new object is assigned to the ref parameter before the download, so the
                // caller receives it even when DownloadNetworkInfo fails.
                camNwInfo = new CamNetworkInfo();

                //カメラの接続情報を取得し構造体パラメータを更新する
                ret = camNwInfo.DownloadNetworkInfo(ph);
                if (DeviceCtrl.IsSuccess(ret) == false)
                {
                    // The download's own code becomes the detail part of a (5007, ret) code, which
                    // the catch below returns unchanged.
                    throw (new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, ret)));
                }

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                // Returning inside try still runs the finally block, so the timing line is written
                // on success as well.
                return ret;
            }
            catch (AdminConsoleException aex)
            {
                WriteAppLog(aex);
                ret = aex.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                ret = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                if (DeviceCtrl.IsSuccess(ret))
                {
                    strRet = "OK";
                }
                else
                {
                    strRet = "NG";
                }

                // Calls to Debug.WriteLine are dropped from builds without the DEBUG symbol, so
                // this timing output is for debugging only and never reaches AppLog.
                TimeSpan ts1 = DateTime.Now - dt;
    
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】FTP許可チェック: {0}秒 IPv4Address:{1} 結果:{2}", ts1.TotalSeconds.ToString(), AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRet));
            }

            return ret;
        }


        /// <summary>
        /// カメラのFTPサービス起動状態を切り替えを実施します.
        /// </summary>
        /// <param name="ipAddr">ターゲットカメラのIPアドレス</param>
        /// <param name="setftpserver">1:サービスを起動する　0:サービスを停止する</param>
        /// <returns></returns>
        protected int SetFTPserver(IPAddress ipAddr, int setftpserver)
        {
            int ret = 0;
            string strRes = null;
            string strRet;
            DateTime dt = DateTime.Now;
            try
            {
                //予期しない例外をここで抑え込む.
                int httpState = 0;
                ProtocolHttp ph;
                string strPassword = m_strAdminPassword;
                string strUsername = m_strAdminUserName;
                int iportNo = m_nHttpPortNo;
                ph = new ProtocolHttp(ipAddr, iportNo, strUsername, strPassword);
                // httpState and strRes start as -1 and empty, so the error log below shows those
                // values if HttpPost does not fill them.
                httpState = -1;
                strRes = string.Empty;
                // setftpserver is written as given: 1 yields ftpserver=1 (start), 0 yields
                // ftpserver=0 (stop); other values are not checked here.
                string strParam = string.Format("ftpserver={0}", setftpserver);
                // The result is tested with ph.IsSuccess, the HTTP helper's own check, rather than
                // DeviceCtrl.IsSuccess.
                ret = ph.HttpPost("/cgi-bin/set_server", string.Empty, strParam, ref httpState, ref strRes);

                if (ph.IsSuccess(ret) == false)
                {
                    object[] arg = { ph.UriText, "/cgi-bin/set_server", strParam, httpState, strRes, ph.LastOsError };
                    // The log line records URI, CGI path, parameters, HTTP status, response text
                    // and the last OS error so that a failed switch can be traced.
                    AcCommon.SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", arg));

                    // A failed POST is returned as (5024, ret), while the other failures in this
                    // file use 5007 as the first part.
                    return DeviceCtrl.MakeDllRetCode(5024, ret);
                }
                else
                {
                    ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }
                return ret;
            }
            catch (AdminConsoleException aex)
            {
                WriteAppLog(aex);
                ret = aex.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                ret = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                if (DeviceCtrl.IsSuccess(ret))
                {
                    strRet = "OK";
                }
                else
                {
                    strRet = "NG";
                }
                TimeSpan ts1 = DateTime.Now - dt;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定: {0}秒 IPv4Address:{1} 結果:{2}", ts1.TotalSeconds.ToString(), AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRet));
            }

            return ret;
        }

        /// <summary>
        /// カメラにFTPを介して接続し、 SDカードファイル取得を行います.
        /// </summary>
        /// <param name="ipAddr">ターゲットカメラのIPアドレス</param>
        /// <param name="strWinSavePath">保管先ディレクトリ</param>
        /// <param name="strWinSaveFileName">保存ファイル名（拡張子なし）</param>
        /// <returns></returns>
        protected virtual int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Passes null for camNwInfo, so an override of the four-argument version must handle a
            // missing network info object.
            return this.GetFTPInfo(ipAddr, strWinSavePath, strWinSaveFileName, null);
        }

        /// <summary>
        /// カメラにFTPを介して接続し、 SDカードファイル取得を行います.
        /// この関数は、 カメラごとに処理がことなるので、 派生クラスで実装しない場合は未対応のエラーを返します.
        /// </summary>
        /// <param name="ipAddr">ターゲットカメラのIPアドレス</param>
        /// <param name="strWinSavePath">保管先ディレクトリ</param>
        /// <param name="strWinSaveFileName">保存ファイル名（拡張子なし）</param>
        /// <param name="camNwInfo">ネットワーク情報オブジェクト</param>
        /// <returns></returns>
        protected virtual int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            // The base version returns (5007, 5017), so DownloadSetupFile_Multi stops at this step
            // unless a derived class overrides it, after stopping any FTP server it started.
            return DeviceCtrl.MakeDllRetCode(5007, 5017);
        }

        /// <summary>
        /// カメラの情報取得処理を行います.
        /// </summary>
        /// <param name="ipAddr">ターゲットカメラのIPアドレス</param>
        /// <param name="resData">取りだしたデータ</param>
        /// <returns></returns>
        protected int GetSetdata(IPAddress ipAddr, ref byte[] resData)
        {
            int ret = 0;
            string str;
            DateTime dt = DateTime.Now;
            try
            {
                // 1. セットアップ情報取得
                WebResult httpRes = null;
                string strPassword = m_strAdminPassword;
                string strUsername = m_strAdminUserName;
                int iportNo = m_nHttpPortNo;
                var ph = new ProtocolHttp(ipAddr, iportNo, strUsername, strPassword);

                // Requested as binary so the setup data stays raw bytes; it is decoded as UTF-8
                // only when DownloadSetupFile_Multi saves the CGI text.
                httpRes = ph.HttpGet("/cgi-bin/setdata", StdProtocolCommon.ResponseTypes.Binary);
                if (ph.IsSuccess(httpRes.StatusCode) == false)
                {
                    // A non-success HTTP status is wrapped as (5007, status) and returned by the
                    // catch, leaving resData as the caller passed it.
                    throw (new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, httpRes.StatusCode)));
                }
                // resData is replaced only here, after the status check has passed.
                resData = httpRes.ResponseByteArray;
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException aex)
            {
                WriteAppLog(aex);
                ret = aex.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                ret = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                if (DeviceCtrl.IsSuccess(ret))
                {
                    str = "OK";
                }
                else
                {
                    str = "NG";
                }

                TimeSpan ts1 = DateTime.Now - dt;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報データ取得: {0}秒 IPv4Address:{1} 結果:{2}", ts1.TotalSeconds.ToString(), AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), str));
            }

            return ret;
        }

     

        /// <summary>
        /// 付加情報データ取得を行います.
        /// </summary>
        /// <param name="ipAddr">ターゲットカメラのIPアドレス</param>
        /// <param name="resData">取りだしたデータ</param>
        /// <returns></returns>
        protected virtual int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            //この関数は、 カメラごとに処理がことなるので、 派生クラスで実装しない場合は未対応のエラーを返す.
            return DeviceCtrl.MakeDllRetCode(5007, 5017);
        }


        /// <summary>
        /// The base version reports success without touching resData, so a caller's array stays as
        /// it was.
        /// </summary>
        protected virtual int GetSetdata_iVMDBitmap(IPAddress ipAddr, ref byte[] resData)
        {

            return  DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            
        }

        /// <summary>
        /// カメラの情報をCGIから取得し、 振り分けを行います.
        /// </summary>
        /// <param name="ipAddr">ターゲットカメラのIPアドレス</param>
        /// <param name="numData">取得した件数(個数)</param>
        /// <param name="addData">付加情報</param>
        /// <param name="sizeData">汎用情報</param>
        /// <param name="resData">取得した本体情報</param>
        /// <returns></returns>
        protected virtual int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            //この関数は、 カメラごとに処理がことなるので、 派生クラスで実装しない場合は未対応のエラーを返す.
            return DeviceCtrl.MakeDllRetCode(5007, 5017);
        }

        /// <summary>
        /// PCSファイルの生成処理.
        /// </summary>
        /// <param name="strWinSavePath">保管先ディレクトリ</param>
        /// <param name="strWinSaveFileName">保存ファイル名（拡張子なし）</param>
        /// <param name="bsetData">セットアップ情報</param>
        /// <param name="numData">動体情報の件数</param>
        /// <param name="addData">付加情報</param>
        /// <param name="sizeData">汎用情報</param>
        /// <param name="bCamEvr">動体情報</param>
        /// <returns></returns>
        protected int CreatePCSFile(string strWinSavePath, string strWinSaveFileName, ref byte[] bsetData, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] bCamEvr)
        {
            // Lays out the .pcs file as a 28-byte header, then the optional startup bytes from
            // <name>.dat, the setup data, one count byte and, when that count is non-zero, the
            // additional data, one size byte and the main data. Each header number is written with
            // its bytes reversed from BitConverter's order, which on a little-endian host gives
            // big-endian.
            int ret = 0;
            string strInfo;

            // ファイル名生成➔セットアップ情報ファイルの内容を読み込み
            string strStartup_InFile = null;

            byte[] writedatas_Startup = null;

            byte[] bufTmp;
            byte[] bufID;
            byte[] bufVer;
            byte[] bufHdrSize;
            byte[] bufStartupLen;
            byte[] bufDat1Len;
            byte[] bufDat2Len;
            byte[] bufEvtNum;
            byte[] bufEvtLen;
            byte[] bufHeader;

            int nStartupLen;

            FileStream fs_pcsFile = null;

            int nEvrCount;

            int iEvtNum;
            int iEvtLen;
            int iDat1Len;
            int iDat2Len;

            AcCommon.AdminConsoleException aex = null;
            Exception ex = null;

            string strBuf1 = "CS";
            System.Text.Encoding enc = System.Text.Encoding.UTF8;

            //CGIダウンロード速度計測処理
            DateTime dt = DateTime.Now;

            try
            {
                #region 1.1 「制御情報ひな形ファイル」読込&設定(Header領域)
                // ---------------------------------------------------
                //  1.1 「制御情報ひな形ファイル」読込&設定(Header領域)
                // ---------------------------------------------------

                //token
                strBuf1 = "CS";
                // The header is "CS" (2 bytes), the version as a ushort (2 bytes) and six ints of
                // 4 bytes each (24 bytes), which adds up to the fixed length of 28 set just below.
                ushort version = 1; //バージョン
                //ヘッダー部の長さは固定で変わることはないので、 数字で長さを直打する.
                int len_HEADER = 28;

                //センサ-周期 file が存在する時はそれを読み込み
                strStartup_InFile = string.Format(strWinSavePath + @"\" + strWinSaveFileName + ".dat", new object[] { });
                // Reads <strWinSavePath>\<strWinSaveFileName>.dat in full if it exists; when it is
                // absent its length is 0 and nothing is written for it.
                if (File.Exists(strStartup_InFile) == true)
                {
                    writedatas_Startup = File.ReadAllBytes(strStartup_InFile);
                    nStartupLen = writedatas_Startup.Length;
                }
                else
                {
                    nStartupLen = 0;
                }

                //セットアップ情報
                if (null != bsetData)
                {
                    // Setup data starts right after the header and the startup bytes. Example: a
                    // 100-byte .dat file gives iDat1Len = 28 + 100 = 128, and 500 bytes of setup
                    // data give iDat2Len = 500. Without setup data both values are 0, even when
                    // startup bytes exist.
                    iDat1Len = nStartupLen + len_HEADER;
                    iDat2Len = bsetData.Length;
                }
                else
                {
                    iDat1Len = 0;
                    iDat2Len = 0;
                }

                //evrがあった場合は数える.
                if (null != numData)
                {
                    // A byte's decimal text always parses, so nEvrCount becomes the value of the
                    // first byte, 0 to 255; only that byte of numData is used.
                    if (int.TryParse(numData[0].ToString(), out nEvrCount) == false)
                    {
                        nEvrCount = 0;
                    }
                    else
                    {
                        nEvrCount = int.Parse(numData[0].ToString());
                    }
                    // EVRがあったパターン
                    if ((null != bCamEvr) && (nEvrCount != 0))
                    {
                        // The event part starts after the setup data; with the numbers above, 500
                        // + 128 = 628. Its length is main data + additional data - 1 + size array
                        // length, e.g. 40 + 10 - 1 + 1 = 50. If addData or sizeData is null here,
                        // the NullReferenceException is caught and returned as (5007, 5002).
                        iEvtNum = iDat2Len + iDat1Len;
                        iEvtLen = bCamEvr.Length + addData.Length - 1 + sizeData.Length;
                    }
                    else
                    {
                        // EVRがなかった場合
                        iEvtNum = 0;
                        iEvtLen = 0;
                    }
                }
                else
                {
                    //ないパターン
                    nEvrCount = 0;
                    iEvtNum = 0;
                    iEvtLen = 0;
                }
                #endregion

                // If the save directory doesn't exist, no file is written and ret keeps its
                // initial 0.
                if (Directory.Exists(strWinSavePath))
                {
                    #region 1.2 「制御情報ひな形ファイル」内容反映(Payload個数領域)
                    // ---------------------------------------------------
                    //  1.2 「制御情報ひな形ファイル」内容反映(Payload個数領域)
                    // ---------------------------------------------------
                    object[] arg1 = { };
                    strInfo = string.Format(strWinSavePath + @"\" + strWinSaveFileName + ".pcs", arg1);

                    // FileMode.Create replaces any existing .pcs file of the same name.
                    fs_pcsFile = new FileStream(strInfo, System.IO.FileMode.Create, System.IO.FileAccess.Write);

                    //新しいtokenを書き込む
                    bufID = enc.GetBytes(strBuf1);

                    //新しいバージョンを書き込む
                    bufTmp = BitConverter.GetBytes(version);
                    // Copies the bytes from BitConverter back to front: version 1 comes out as 01
                    // 00 on a little-endian host and is stored as 00 01.
                    bufVer = new byte[bufTmp.Length];
                    for (int i = 0; i < bufTmp.Length; i++)
                    {
                        bufVer[i] = bufTmp[bufTmp.Length - i - 1];
                    }

                    //ヘッダーの長さ
                    bufTmp = BitConverter.GetBytes(len_HEADER);
                    // The same reversal applies to each of the six ints below: len_HEADER 28 comes
                    // out as 1C 00 00 00 and is stored as 00 00 00 1C.
                    bufHdrSize = new byte[bufTmp.Length];
                    for (int i = 0; i < bufTmp.Length; i++)
                    {
                        bufHdrSize[i] = bufTmp[bufTmp.Length - i - 1];
                    }

                    //センサ-周期データの長さ
                    bufTmp = BitConverter.GetBytes(nStartupLen);
                    bufStartupLen = new byte[bufTmp.Length];
                    for (int i = 0; i < bufTmp.Length; i++)
                    {
                        bufStartupLen[i] = bufTmp[bufTmp.Length - i - 1];
                    }

                    //セットアップ情報の位置
                    bufTmp = BitConverter.GetBytes(iDat1Len);
                    bufDat1Len = new byte[bufTmp.Length];
                    for (int i = 0; i < bufTmp.Length; i++)
                    {
                        bufDat1Len[i] = bufTmp[bufTmp.Length - i - 1];
                    }

                    //セットアップ情報の長さ
                    bufTmp = BitConverter.GetBytes(iDat2Len);
                    bufDat2Len = new byte[bufTmp.Length];
                    for (int i = 0; i < bufTmp.Length; i++)
                    {
                        bufDat2Len[i] = bufTmp[bufTmp.Length - i - 1];
                    }

                    //動体情報の位置
                    bufTmp = BitConverter.GetBytes(iEvtNum);
                    bufEvtNum = new byte[bufTmp.Length];
                    for (int i = 0; i < bufTmp.Length; i++)
                    {
                        bufEvtNum[i] = bufTmp[bufTmp.Length - i - 1];
                    }

                    //動体情報の長さ
                    bufTmp = BitConverter.GetBytes(iEvtLen);
                    bufEvtLen = new byte[bufTmp.Length];
                    for (int i = 0; i < bufTmp.Length; i++)
                    {
                        bufEvtLen[i] = bufTmp[bufTmp.Length - i - 1];
                    }

                    // Joins the fields in the order token, version, header size, startup length,
                    // setup offset, setup length, event offset, event length. Each CopyTo offset
                    // is the sum of the lengths before it, so bufHdrSize goes at 2 + 2 = 4 and
                    // bufEvtLen at 24, ending at 28.
                    bufHeader = new byte[bufEvtLen.Length + bufEvtNum.Length + bufDat2Len.Length + bufDat1Len.Length + bufStartupLen.Length + bufHdrSize.Length + bufVer.Length + bufID.Length];
                    bufID.CopyTo(bufHeader, 0);
                    bufVer.CopyTo(bufHeader, bufID.Length);
                    bufHdrSize.CopyTo(bufHeader, bufVer.Length + bufID.Length);
                    bufStartupLen.CopyTo(bufHeader, bufHdrSize.Length + bufVer.Length + bufID.Length);
                    bufDat1Len.CopyTo(bufHeader, bufStartupLen.Length + bufHdrSize.Length + bufVer.Length + bufID.Length);
                    bufDat2Len.CopyTo(bufHeader, bufDat1Len.Length + bufStartupLen.Length + bufHdrSize.Length + bufVer.Length + bufID.Length);
                    bufEvtNum.CopyTo(bufHeader, bufDat2Len.Length + bufDat1Len.Length + bufStartupLen.Length + bufHdrSize.Length + bufVer.Length + bufID.Length);
                    bufEvtLen.CopyTo(bufHeader, bufEvtNum.Length + bufDat2Len.Length + bufDat1Len.Length + bufStartupLen.Length + bufHdrSize.Length + bufVer.Length + bufID.Length);

                    for (int i = 0; i < bufHeader.Length; i++)
                    {
                        fs_pcsFile.WriteByte(bufHeader[i]);
                    }

                    // センサ-周期データを転送
                    if (null != writedatas_Startup)
                    {
                        // The startup bytes follow the header directly, which is why iDat1Len is
                        // the header length plus the startup length.
                        for (int i = 0; i < writedatas_Startup.Length; i++)
                        {
                            fs_pcsFile.WriteByte(writedatas_Startup[i]);
                        }
                    }
                    #endregion
                    #region 1.3 該当データ（付加情報+本体情報）の出力
                    // ---------------------------------------------------
                    //  1.3 該当データ（付加情報+本体情報）の出力
                    // ---------------------------------------------------
                    // セットアップ情報を転送
                    if (null != bsetData)
                    {
                        // The setup bytes therefore begin at offset iDat1Len, as recorded in the
                        // header.
                        for (int i = 0; i < bsetData.Length; i++)
                        {
                            fs_pcsFile.WriteByte(bsetData[i]);
                        }
                    }
                    // 動体情報の個数を書き込む
                    if (null != numData)
                    {
                        // The count byte is written whenever numData exists, even when it is 0; in
                        // that case the later parts are skipped.
                        fs_pcsFile.WriteByte(numData[0]);
                    }

                    // The additional, size and main data are written only for a non-zero count,
                    // matching the header, which holds a zero event offset and length otherwise.
                    if (nEvrCount != 0)
                    {
                        if (null != addData)
                        {
                            for (int i = 0; i < addData.Length; i++)
                            {
                                fs_pcsFile.WriteByte(addData[i]);
                            }
                        }

                        if (null != sizeData)
                        {
                            // Only the first byte of sizeData is written, whatever its length.
                            fs_pcsFile.WriteByte(sizeData[0]);
                        }

                        if (null != bCamEvr)
                        {
                            for (int i = 0; i < bCamEvr.Length; i++)
                            {
                                fs_pcsFile.WriteByte(bCamEvr[i]);
                            }
                        }
                    }
                    #endregion

                    // Closing flushes the written bytes to disk; success is set only after it.
                    fs_pcsFile.Close();

                    ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }
            }
            catch (AdminConsoleException aexEnd)
            {
                // Unlike the other helpers here, an AdminConsoleException does not keep its own
                // code; both catches return (5007, 5002).
                aex = aexEnd;
                WriteAppLog(aex);
                ret = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            catch (Exception exEnd)
            {
                ex = exEnd;
                WriteAppLog(ex);
                ret = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                string strRet;

                if (DeviceCtrl.IsSuccess(ret))
                {
                    strRet = "OK";
                }
                else
                {
                    strRet = "NG";
                }

                // Measures from method entry, covering the file read and all writes, and goes to
                // Debug output only.
                TimeSpan ts1 = DateTime.Now - dt;
               
                //CGIダウンロード速度計測処理結果
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】PCSファイル生成処理: {0}秒 結果:{1}", ts1.TotalSeconds.ToString(), strRet));
            }

            return ret;
        }


    }
}
