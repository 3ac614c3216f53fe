using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcForms;

namespace Lorvolin.Bus.AdminConsole.CameraControl {
    public partial class CamCtrl : SACamControl {

        public virtual int UpdateKmsApplicationS2(IPAddress iPAddr, int nHttpPortNo, string strUserName
                              , string strPassword, string strExtentionFile) {

            int nRet = 0;
            string sIPAddr = ConvertIp.ToString(iPAddr.GetAddressBytes());
            string strIpAddress = null;


            AdminConsoleException exAdminConsole = null;
            Exception exSys = null;

            List<HttpContent> listParams = null;

            try {
                //アプリケーション追加
                Lock(DeviceCtrl.LockKids.ExecutiveParallel, true);

                DateTime dtStart = DateTime.Now;

                LocalProtocolHttp = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);

                int nHttpState = -1;
                string strHttpResponse = string.Empty;
                int nSendTimeout = CalculateVersionUpSendTimeout(strExtentionFile);            //パスFW更新受信待ち時間を再計算する。
                LocalProtocolHttp.TimeoutSend = nSendTimeout;
                LocalProtocolHttp.TimeoutRecv = LocalProtocolHttp.TimeoutSend;                 //<- これで送信完了後の受信待ちも待ち時間が制定される。

                listParams = new List<HttpContent>();

                Debug.WriteLine(string.Format("IP:{0} Now Sending... new Application file! Send timeout:{1}", sIPAddr, nSendTimeout));

                listParams.Add(new HttpContent(
                                                ProtocolHttp.ContentType.ParamString,
                                                "methodName",
                                                "installApplication",
                                                ProtocolHttp.EncryptType.No
                                            )
                    );
                listParams.Add(new HttpContent(
                                                ProtocolHttp.ContentType.ParamFile,
                                                "applicationPackage",
                                                strExtentionFile,
                                                ProtocolHttp.EncryptType.No
                                            )
                    );

                strIpAddress = ConvertIp.ToString(iPAddr.GetAddressBytes());
                SharedInstance.AppLog.Write(string.Format("IP:{0} before /cgi-bin/adam.cgi?methodName=installApplication&applicationPackage=", strIpAddress));

                nRet = LocalProtocolHttp.HttpPost(
                                                              "/cgi-bin/adam_install.cgi",
                                                              new ReadOnlyCollection<HttpContent>(listParams),
                                                              ref nHttpState,
                                                              ref strHttpResponse
                                                            );

                if (!LocalProtocolHttp.IsSuccess(nRet)) {
                    SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}", LocalProtocolHttp.UriText, "upload", nHttpState, strHttpResponse, LocalProtocolHttp.LastOsError));
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(28047, nHttpState));
                }

                SharedInstance.AppLog.Write(string.Format("IP:{0} after /cgi-bin/adam.cgi?methodName=installApplication&applicationPackage=", strIpAddress));

                TimeSpan tsUpload = DateTime.Now - dtStart;
#if DEBUG
                Debug.WriteLine(string.Format("{0} IP:{1} アプリケーションファイル送信所要時間:{2}   Now waiting for reboot..."
                    , DateTime.Now.ToString(), strIpAddress, tsUpload.ToString()));
#endif

                Lock(DeviceCtrl.LockKids.ExecutiveParallel, false);

                //------------------------------
                //少し待つ。
                DateTime dtStartWaitReboot = DateTime.Now;
                Thread.Sleep(3000);

                TimeSpan tsWait = DateTime.Now - dtStartWaitReboot;
                DateTime dtNowTime = DateTime.Now;
#if DEBUG
                Debug.WriteLine(
                    string.Format("{0} IP:{1} アプリケーション追加に伴う、カメラの自発的再起動待ち所要時間:{2}"
                    , dtNowTime.ToString(), strIpAddress, tsWait.ToString()));
#endif

                nRet = DeviceCtrl.MakeDllRetCode(28000, 28000);

            } catch (AdminConsoleException ae) {
                exAdminConsole = ae;
                nRet = exAdminConsole.ErrorCode;
                Debug.WriteLine($"IP:{sIPAddr} UpdateKmsApplicationError:{exAdminConsole.ToString()}");
                SharedInstance.AppLog.Write(exAdminConsole.ToString());


            } catch (System.Exception e) {
                exSys = e;
                nRet = DeviceCtrl.MakeDllRetCode(28047, 28002);
                Debug.WriteLine($"IP:{sIPAddr} UpdateKmsApplicationError:{exSys.ToString()}");
                SharedInstance.AppLog.Write(exSys.ToString());

            } finally {
                if (m_LockExecutiveParallel) {
                    Lock(DeviceCtrl.LockKids.ExecutiveParallel, false);
                }
            }

            return nRet;
        }



        /// <summary>
        /// 現在のセットアップファイル名(DownloadPropertyで保存したファイル名)
        /// </summary>
        protected string m_CurSetupFileName;

        public override int DownloadProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, string userName, string password
                                    , string rootSavePath, ref string fileName, ref DeviceCtrl.StGetInfo getInfo) {

            int nRet = 0;

            try {
                m_strAdminUserName = userName;
                m_strAdminPassword = password;
                m_nFtpPortNo = ftpPortNo;
                m_nHttpPortNo = httpPortNo;

                string strSaveFileName = string.Format("{0:s}_{1:s}_v{2:s}", getInfo.name, ConvertIp.ToString(iPAddr.GetAddressBytes()), getInfo.ver);

                nRet = DownloadSetupFile(iPAddr, rootSavePath, strSaveFileName);

                if (!DeviceCtrl.IsSuccess(nRet)) {
                    throw new AdminConsoleException(nRet);
                }

                m_CurSetupFileName = fileName = strSaveFileName;
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

            } catch (AdminConsoleException ae) {
                Debug.WriteLine(ae.ToString());
                nRet = ae.ErrorCode;
            } catch (System.Exception e) {
                Debug.WriteLine(e.ToString());
                nRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }

            return nRet;
        }


        public override int DownloadProperty(ref SADeviceProperty deviceProperty) {
            int nRet = 0;
            try {
                IPAddress _ipAddress = m_IPAddress;
                int _nPort = m_nHttpPortNo;
                string _userName = m_strAdminUserName;
                string _strPass = m_strAdminPassword;

                nRet = DownloadProperty(_ipAddress, _nPort, _userName, _strPass, ref deviceProperty);
            } catch (Exception e) {
                WriteAppLog(e);
                nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            return nRet;
        }

        public override int DownloadProperty(System.Net.IPAddress iPAddr, int httpPort, string userName, string password
                                            , ref SADeviceProperty deviceProperty) {

            if (iPAddr == null) {
                throw new ArgumentNullException("iPAddr");
            }
            int nRet = 0;

            //性能計測初期化
            var c1 = DateTime.Now;

            try {
                SADeviceProperty newProperty = null;

                nRet = SADeviceProperty.CreateInstance(
                    (int)SystemAdmin.eSaDeviceKinds.Camera,
                    ModelNo,
                    SADeviceProperty.FindVersion.SECONDGENERATION,
                    Version, 
                    ref newProperty);


                if (!SADeviceProperty.IsSuccess(nRet)) {
                    throw new AdminConsoleException(nRet);
                }

                newProperty.SetValue(6, new InfoIpAddr(ConvertIp.ToInt(iPAddr.GetAddressBytes())));

                //ここからは、カメラから情報を取って、設定ファイルを作成する処理
                ProtocolHttp ph;
                WebResult wr = null;

                wr = null;
                ph = new ProtocolHttp(iPAddr, httpPort, userName, password);

                wr = ph.HttpGet("/cgi-bin/set_basic", StdProtocolCommon.ResponseTypes.EntireString);

                if (!ph.IsSuccess(wr.StatusCode)) {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, wr.StatusCode));
                }

                string sTitle = string.Empty;

                string[] maybeStringList = new string[] { "var sTitle ", "var sTitle\t", "var sTitle" };
                int lengthStrList = maybeStringList.Length;
                for(int i = 0; i < lengthStrList; i++){
                    sTitle = GetKeywordString(maybeStringList[i], wr.ResponseString);
                    if (!string.IsNullOrEmpty(sTitle)) {
                        break;
                    }
                }

                newProperty.SetValue(1, sTitle);

                deviceProperty = newProperty;

                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

            } catch (AdminConsoleException e1) {
                WriteAppLog(e1);
                nRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
            } catch (Exception e2) {
                WriteAppLog(e2);
                nRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
            } finally {
                string sDetermined = "";
                if (DeviceCtrl.IsSuccess(nRet)) {
                    sDetermined = "OK";
                } else {
                    sDetermined = "NG";
                }


                TimeSpan ts = DateTime.Now - c1;

                Debug.WriteLine(string.Format("【所要時間】カメラ設定情報取得(CamTitle etc.): {0}秒 IPv4Address:{1} 結果:{2}"
                    , ts.TotalSeconds, ConvertIp.ToString(iPAddr.GetAddressBytes()), sDetermined));
            }
            return nRet;
        }



        /// <summary>
        /// ファイルダウンロードの本体処理です。
        /// </summary>
        protected int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName
                                                    , [MarshalAs(UnmanagedType.U1)] bool bKeepOpenFtpPort, int intSetVer) {
            int nRet = 0;

            try {

                if (string.IsNullOrEmpty(strWinSavePath)) {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5001));
                }

                if (Directory.Exists(strWinSavePath) == false) {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5001));
                }

                if (ipAddr == null) {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5001));
                }

                if ((AddressFamily.InterNetwork == ipAddr.AddressFamily)) {
                    if (CheckParam.IpValid(
                        (int)ipAddr.Address,
                        0,
                        0,
                        1
                        ) != 0) {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5001));
                    }
                } else if (AddressFamily.InterNetworkV6 != ipAddr.AddressFamily) {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5001));
                }

                m_IPAddress = ipAddr;


                int nRet0 = 0;
                int nRet1 = 0;
                int nRetMask = 0;
                int nRetBitmap = 0;


                byte[] baSetData = null;
                CamNetworkInfo niInfoF = null;

                byte[] baModel = null;
                byte[] baVersion = null;
                byte[] baMac = null;
                byte[] baSerialNumber = null;

                nRet1 = GetSetdata(ipAddr                                   //[IN]指定IF
                                    , ref baSetData                          //[OUT]設定ファイル
                                    );
                if (!DeviceCtrl.IsSuccess(nRet1)) {
                    return nRet1;
                }

                nRet1 = CheckedFTPpermission(ipAddr, ref niInfoF);          //[IN]IP [OUT]ステータス(FTPPermission)
                if (!DeviceCtrl.IsSuccess(nRet1)) {
                    return nRet1;
                }
                if (false==niInfoF.CanAccessFtp) {
                    nRet1 = SetFTPserver(ipAddr, 1);                        //[IN]指定IF [IN]1:ftpserverを使用する　0:使用しない
                    if (!DeviceCtrl.IsSuccess(nRet1)) {
                        return nRet1;
                    }
                }

                int nRet2 = GetFTPInfo(ipAddr
                                    , strWinSavePath
                                    , strWinSaveFileName
                                    , niInfoF                   //[IN]FTPアクセス状態
                                    );

                if (!DeviceCtrl.IsSuccess(nRet2)) {
                    if (false==niInfoF.CanAccessFtp) {
                        SetFTPserver(ipAddr, 0);
                    }
                    return nRet2;
                }

                if (false==niInfoF.CanAccessFtp) {
                    nRet1 = SetFTPserver(ipAddr, 0);
                    if (!DeviceCtrl.IsSuccess(nRet1)) {
                        return nRet1;
                    }
                }

                nRet0 = SDCardChangeCamera(ipAddr, strWinSavePath, strWinSaveFileName);
                if (!DeviceCtrl.IsSuccess(nRet0)) {
                    return nRet0;
                }

                //マスク領域データの設定ファイルをカメラから取得
                nRetMask = GetSetdata_Mask(ipAddr                               //[IN]指定IF
                                                 , ref baSetData                //[OUT]設定ファイル
                                                 );
                if (!DeviceCtrl.IsSuccess(nRetMask)) {
                    return nRetMask;
                }

                nRetBitmap = GetSetdata_iVMDBitmap(ipAddr                        //[IN]指定IF
                                                , ref baSetData                  //[OUT]設定ファイル
                                                );
                if (!DeviceCtrl.IsSuccess(nRetBitmap)) {
                    return nRetBitmap;
                }

                int nRetCamEvr = 0;

                nRetCamEvr = GetCamEvr(ipAddr,                            //[IN]指定IF
                                       ref baModel,                   //[OUT]モデル名
                                       ref baVersion,                 //[OUT]ファーム　バージョン
                                       ref baMac,                       //[OUT]MACアドレス
                                       ref baSerialNumber              //[OUT]製造番号
                                        );
                if (!DeviceCtrl.IsSuccess(nRetCamEvr)) {
                    return nRetCamEvr;
                }

                if (intSetVer != 2) {
                    nRet = CreatePCSFile(strWinSavePath,                //保存先ディレクトリ
                                        strWinSaveFileName,             //保存ファイル名
                                        ref baSetData,                  //設定ファイルデータ
                                        ref baModel,                    //モデル名
                                        ref baVersion,                  //ファーム　バージョン
                                        ref baMac,                      //MACアドレス
                                        ref baSerialNumber              //製造番号
                                        );
                } else {
                    nRet = CreatePCSFileVer2(strWinSavePath,            //保存先ディレクトリ
                                        strWinSaveFileName,             //保存ファイル名
                                        ref baSetData,                  //設定ファイルデータ
                                        ref baModel,                    //モデル名
                                        ref baVersion,                  //ファーム　バージョン
                                        ref baMac,                      //MACアドレス
                                        ref baSerialNumber              //製造番号
                                        );
                }

                if (!DeviceCtrl.IsSuccess(nRet)) {
                    return nRet;
                }

                string sPathGT = Path.Combine(strWinSavePath, "ViewingData");
                if (Directory.Exists(sPathGT) == false) {
                    Directory.CreateDirectory(sPathGT);
                }

                string sNewCGI = Encoding.UTF8.GetString(baSetData);
                new DiffControl().SaveCGIFile(ipAddr.ToString(), sNewCGI, sPathGT, strWinSaveFileName);

                string strPath_AND_DAT = Path.Combine(strWinSavePath, $"{strWinSaveFileName}.dat");

                FileCtrl.RemoveFile(strPath_AND_DAT);
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            } catch (AdminConsoleException e1) {
                SharedInstance.AppLog.Write(e1.ToString());

                nRet = e1.ErrorCode;
            } catch (System.Exception e2) {
                SharedInstance.AppLog.Write(e2.ToString());

                nRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            return nRet;
        }

		protected int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName
											, [MarshalAs(UnmanagedType.U1)] Boolean bKeepOpenFtpPort) {
			return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, bKeepOpenFtpPort, 1);
		}

		public virtual int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath) {
            return DeviceCtrl.MakeDllRetCode(5007, 5017);
        }
        public virtual int DownloadSetupFile(long nIP, string strWinSavePath) {
            IPAddress ipAddr = new IPAddress(nIP);
            return DownloadSetupFile(ipAddr, strWinSavePath);
        }
        public virtual int DownloadSetupFile(Int32 nIP, string strWinSavePath) {
            IPAddress ipAddr = new IPAddress(Network.IntIPv4AddrToByteArry(nIP));
            return DownloadSetupFile(ipAddr, strWinSavePath);
        }

        public virtual int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName) {
            return DeviceCtrl.MakeDllRetCode(5007, 5017);
        }
        public virtual int DownloadSetupFile(long nIP, string strWinSavePath, string strWinSaveFileName) {
            IPAddress ipAddr = new IPAddress(nIP);
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName);
        }
        public virtual int DownloadSetupFile(Int32 nIP, string strWinSavePath, string strWinSaveFileName) {
            IPAddress ipAddr = new IPAddress(Network.IntIPv4AddrToByteArry(nIP));
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName);
        }
    }
}
