/*
 * Manages network recorders over HTTP CGI calls: login and logout through a key exchange, version
 * and structure queries, forwarding of firmware updates, and queued download or upload of recorder
 * settings. Callers first queue one slot per recorder with DownloadRecorderProperty or
 * UploadRecorderProperty, which fill parallel per-slot arrays at index rec_ptr. They then call a
 * Start method that hands the queue to StartDownloadRecorderPropertyExe or
 * StartUploadRecorderPropertyExe. On each timer tick, timer1_Tick2 polls the recUpDown worker for
 * every slot, finishes it through EndUpDownProc, reports through whichever callback style was
 * registered, and resets all slots once none remain. Uploads for REC_300_MODEL, REC_300A_MODEL and
 * REC_200_MODEL first download each recorder's current settings, lay the caller's values over them
 * in callbackDownload_1st, and only then upload; the tmp_ arrays, tmp_rec_num and f_upload_err
 * used for this are static, so all instances share them.
 */
#define DEBUG
using System;
using System.Diagnostics;
using System.Text;
using System.Timers;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Xml;  //2008.10

using System.Runtime.InteropServices;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    public partial class SARecControl : DeviceCtrl, IDisposable
    {
        /// <summary>
        /// Counts used by EndUpDownProc when it polls a recorder with getinfo after a single-device
        /// upload. ERR_ND400, ERR_ND200 and ERR_ND300 cap the retries: 20 for ND400, 5 for ND200
        /// and 30 for every other model. TIMER is the number of ticks skipped after each failed
        /// poll, and TIMER_INI is the first wait that InitialSARecControl sets. For example, an
        /// ND200 gets one first poll plus five retries, each after nine skipped ticks, before it is
        /// reported as failed.
        /// </summary>
        protected enum eRetryBoot {
            dummry		= 0,
            ERR_ND400	= 20,
            ERR_ND300	= 30,
            ERR_ND200	= 5,
            TIMER		= 9,
            TIMER_INI	= 2,
        };

        /// <summary>
        /// True only while StartUploadRecorderAllProperty runs its preliminary download. While it
        /// is set, timer1_Tick2 withholds the New_ and New2_ completion callbacks, so clients hear
        /// about the upload itself and not about the internal fetch that comes before it.
        /// </summary>
        private bool f_1st_download;
        /// <summary>
        /// Reentrancy flag for timer1_Tick. A tick that arrives while timer1_Tick2 is still running
        /// is dropped, not run a second time alongside it.
        /// </summary>
        private bool f_nest;
        /// <summary>
        /// Number of queued slots, and so the index the next Download or Upload request fills.
        /// Every per-slot array is read only for 0..rec_ptr-1 by the loops here. ArrayInit and
        /// InitialSARecControl reset it to 0, which means the queue must be rebuilt before each
        /// run.
        /// </summary>
        private int rec_ptr;
        /// <summary>
        /// Completion callback of the older kind. timer1_Tick2 invokes it through
        /// Old_DownloadSaveCallBack only when it is non-null.
        /// </summary>
        private CallBackRec xcallback;
        /// <summary>
        /// CheckCommStatus result stored for each slot at the end of each timer pass. It is -1
        /// after ArrayInit. While EndUpDownProc declines completion, the slot keeps its previous
        /// value instead of the -2 completion code.
        /// </summary>
        private int[] xStatus;
        private int[] xnModelNo;
        private int[] xFtpPortNo;
        private InfoIpAddr[] xinfoIpAddr;
        private string[] xstrUID;
        private string[] xstrUserName;
        private string[] xstrPassword;
        private string[] xstrPath;
        private PropRecorder[] xpropRecorder;
        /// <summary>
        /// Number of slots still running. timer1_Tick2 decrements it once per accepted completion;
        /// when it reaches 0, the next tick stops the worker and the timer and clears the slots.
        /// </summary>
        private int xrec_num;
        private int zrec_num;
        /// <summary>
        /// Current transfer kind, compared with ModeDownload and ModeUpload. It is -1 when idle,
        /// and InitialSARecControl restores -1 after each run.
        /// </summary>
        private int recUpDownMode;
        /// <summary>
        /// Per-slot latches. Exe turns true once the EXECUTING callback has been sent, and Sat once
        /// EndUpDownProc has accepted completion. Together they deliver each start and end report
        /// at most once per slot in a run.
        /// </summary>
        private bool[] xCommStatusExe;
        private bool[] xCommStatusSat;
        /// <summary>
        /// Transfer mode, compared with Up_Down_Dummy. In Up_Down_Dummy mode an upload targets the
        /// single given device, EndUpDownProc polls getinfo afterwards, and UpLoadPropRecorder
        /// calls SetAll before writing XML. Any other value takes the download-first path for
        /// uploads.
        /// </summary>
        private int xUpDnMode;
        private int xntpMode;
        /// <summary>
        /// Per-slot device info that is completed by the worker or by EndUpDownProc and merged into
        /// callback reports by SetDevinfCallBack.
        /// </summary>
        private TargetDeviceInfo[] DevInf;
        /// <summary>
        /// Ticks still to skip before the next post-upload getinfo poll for each slot.
        /// </summary>
        private int[] retryTimer;
        /// <summary>
        /// Failed post-upload getinfo polls so far for each slot, compared against the eRetryBoot
        /// cap for the slot's model.
        /// </summary>
        private int[] retryCounter;
        /// <summary>
        /// Callback that receives (error code, model number, address) once per finished slot. It is
        /// also called directly when a preliminary download fails or by the Error...EndCallBak
        /// methods.
        /// </summary>
        private CallbackRecDownUpload m_callbackUpDown;
        /// <summary>
        /// Callback that receives a TargetDeviceInfo marked EXECUTING when a slot starts and
        /// COMPLETED when it ends. ArrayInit clears it together with m_callbackUpDown.
        /// </summary>
        private DelegateCallbackChangedExecuteState m_callbackUpDownloadState;
        private RecUpDown recUpDown;
        private System.Timers.Timer Timer1;
        /// <summary>
        /// Snapshot of the model numbers taken by StartUploadRecorderAllPropertyDownLoadSta before
        /// it blanks the slots of other models. StartUploadRecorderAllPropertyDownLoadEnd restores
        /// from it.
        /// </summary>
        private int[] saveModelNo;
        /// <summary>
        /// Address snapshot that pairs with saveModelNo and is restored for every blanked slot.
        /// </summary>
        private InfoIpAddr[] saveinfoIpAddr;
        /// <summary>
        /// Holds the caller's upload settings for each slot while the preliminary download runs,
        /// and afterwards the merged result. It is static so that the static callbackDownload_1st
        /// can reach it, which also means each constructor reallocates it for every instance.
        /// </summary>
        private static PropRecorder[] tmp_xpropRecorder;
        /// <summary>
        /// Per-slot state of the preliminary download. 0 means ready, 0x04000000 means waiting for
        /// the downloaded XML, 0x02000000 means callbackDownload_1st has delivered it, and
        /// 0x08000000 means that download failed and was already reported.
        /// </summary>
        private static int[] f_upload_err;
        /// <summary>
        /// Error code recorded for a slot at queue time, for example a changed model type or an
        /// unreadable settings file. It is reset to success whenever the slots are cleared.
        /// </summary>
        private int[] nPreDllRetCode;
        /// <summary>
        /// Signature that GetFirmwareFileType compares against the first bytes of a firmware file.
        /// </summary>
        private static byte[] FILETYPE_ND4V;

        /// <summary>
        /// A static constructor runs once, before the type is first used, so the signature exists
        /// before any instance can call GetFirmwareFileType.
        /// </summary>
        static SARecControl()
        {
            FILETYPE_ND4V = new byte[] { 0x4E , 0x44 , 0x34 , 0x56 } ;	// "ND4V"
        }

        /// <summary>
        /// Empty CallBackRec target that the delegate-based download overloads pass on; those
        /// overloads report through m_callbackUpDown or m_callbackUpDownloadState, which they store
        /// before the call.
        /// </summary>
        private static void EndDownLoad_X(int nRet, int nModelNo, InfoIpAddr infoIpAddr, PropRecorder propRecorder)
        {
        }

        /// <summary>
        /// Empty upload counterpart of EndDownLoad_X, passed on by the delegate-based
        /// StartUploadRecorderProperty overloads.
        /// </summary>
        private static void EndUpLoad_X(int nRet, int nModelNo, InfoIpAddr infoIpAddr, PropRecorder propRecorder)
        {
        }

        /// <summary>
        /// SaRecStdAfx3.InitialStdafx3 runs before anything else. Every per-slot array is then
        /// allocated at REC_MAX.
        /// </summary>
        public SARecControl()
        {
            SaRecStdAfx3.InitialStdafx3();
            //2008.10
            xntpMode = 0;
            //2008.10
            recUpDownMode = - 1;
            recUpDown = null;
            xCommStatusExe  = new bool[REC_MAX];
            xCommStatusSat  = new bool[REC_MAX];
            xStatus         = new int[REC_MAX];
            xnModelNo       = new int[REC_MAX];
            xFtpPortNo      = new int[REC_MAX];
            xinfoIpAddr     = new InfoIpAddr[REC_MAX];
            xstrUID         = new string[REC_MAX];
            xstrUserName    = new string[REC_MAX];
            xstrPassword    = new string[REC_MAX];
            xstrPath        = new string[REC_MAX];
            xpropRecorder   = new PropRecorder[REC_MAX];
            DevInf          = new TargetDeviceInfo[REC_MAX];
            retryTimer      = new int[REC_MAX];
            retryCounter    = new int[REC_MAX];
            //2008.10
            tmp_xinfoIpAddr = new InfoIpAddr[REC_MAX];
            // These arrays and f_upload_err are static, so creating a second instance replaces the
            // arrays the first one was using.
            tmp_xpropRecorder=new PropRecorder[REC_MAX];
            f_upload_err    = new int[REC_MAX];
            nPreDllRetCode  = new int[REC_MAX];
            //2008.10 2012
            saveModelNo     = new int[REC_MAX];
            saveinfoIpAddr  = new InfoIpAddr[REC_MAX];
            //
            f_1st_download = false;
            tmp_rec_num     = 0;
            // Must come after every allocation, because ArrayInit writes into each of these
            // arrays.
            ArrayInit();
        }

        //--------- Device属性 --------------------------
        public override SystemAdmin.eSaDeviceKinds DeviceType
        {
            // Reported as the device kind in every TargetDeviceInfo this class builds.
            get{ return SystemAdmin.eSaDeviceKinds.eREC ; }
        }

        //--------- Device拡張属性 --------------------------
        public virtual string CGIGetCurrentDetailFirmwareVersion  {
            // CGI path read by both GetCurrentFirmwareSystemVersion overloads. The property is
            // virtual, so a derived class can point the version query at another page.
            get { return "/cgi-bin/update.cgi?STATE=CHECK" ; }
        }

#region　システムド作者のソースリスト
        /// <summary>
        /// Handler with the ElapsedEventHandler signature.
        /// </summary>
        private void		timer1_Tick(object source, ElapsedEventArgs e)
        {
            //　★ 旧BASICソース分 ★
            if (!f_nest)
            {
                f_nest = true;
                timer1_Tick2();
                f_nest = false;
            }
        }

        //----------- Login系メソッド -------------
        //　ログインCGI実行
        public int Login(InfoIpAddr InfoIpAddr ,
                string strUserName,
                string strPassword ,
                ref string strUID )
        {
            // Rejects a null address or a null strUID with INVALID_PARAMETERS. strUID is used only
            // as output, but it must still be non-null on entry, so initialise it to "" as
            // DownloadRecorderStructure does.
            if( null != strUID && null != InfoIpAddr )
            {
                // The integer IPv4 value is turned into bytes so that an IPAddress can be built
                // and the IPAddress overload can do the work.
                IPAddress ipHost = new IPAddress( Network.IntIPv4AddrToByteArry( InfoIpAddr.IpAddr));

                return Login( ipHost ,
                                InfoIpAddr.HttpPortNo ,
                                strUserName,
                                strPassword ,
                                ref strUID );
            }
            return MakeDllRetCode( DllErrClass.COMMOM , DllErrDetail.INVALID_PARAMETERS );
        }

        //　ログインCGI実行（オーバーロード）
        public int Login( IPAddress iPAddr,
                    int nHttpPortNo,
                   string strUserName,
                   string strPassword,
                   ref string strUID
                    )
        {
            int nRet ;
            ProtocolHttp httpCtrl ;
            string strHttpResponse = null ;
            const string REG_KEYWORK_U = "UID=";
            const string REG_KEYWORK_H = "&HTML";
            const string CGI_KEYWORD1 = "strKey = \"";
            int nStStartIdx ;
            int nHttpRet ;

            // Login takes two HTTP steps. start.cgi supplies a key; the user name and password are
            // each encoded with LoginEncryption under that key; ulogin.cgi answers with a page
            // containing UID=...&HTML, from which the session id is cut. The credentials are also
            // given to ProtocolHttp itself.
            httpCtrl = new ProtocolHttp( iPAddr, nHttpPortNo, strUserName, strPassword  );
            // 60-second send timeout, with the receive timeout set to the same value.
            httpCtrl.TimeoutSend = 60 * 1000 ;
            httpCtrl.TimeoutRecv = httpCtrl.TimeoutSend ;

            int nTemp = -1 ;
            // nTemp receives the HTTP status but is not checked afterwards. Only the ProtocolHttp
            // return code decides success, and a failure is wrapped with class 6001.
            nRet = httpCtrl.HttpGet(  "/cgi-bin/start.cgi"  , ref nTemp, ref strHttpResponse   );
            if( !httpCtrl.IsSuccess( nRet)) {
                    return MakeDllRetCode( 6001 , nRet);
            }
            // 文字列からスタートKey部分を抜き出し
            nStStartIdx = strHttpResponse.IndexOf(CGI_KEYWORD1 ) ;
            // If the start page has no strKey marker, the encoding and the ulogin.cgi call are
            // skipped, and the UID is searched for in the start.cgi response itself.
            if(0 <= nStStartIdx)
            {
                string	strstring2 ;
                string	strTemp ;
                string	strKeyStart;
                string	strUserEnc;
                string	strPassEnc;
                DateTime	  dtNow;
                DateTime	  dtBasePoint;
                uint		  nSeconds;
                // Takes the text between the first two double quotes after the marker. For a page
                // containing strKey = "k42"; the key is k42.
                strstring2 = strHttpResponse.Substring( nStStartIdx ) ;
                nStStartIdx = strstring2.IndexOf( '\"' ) ;
                strTemp = strstring2.Substring(nStStartIdx + 1 ); //"の後ろから文字列を取得する
                nStStartIdx = strTemp.IndexOf( '\"' ) ;
                strKeyStart = strTemp.Substring(0 , nStStartIdx ) ;
                //暗号化
                strUserEnc = LoginEncryption( strKeyStart , strUserName ) ;
                strPassEnc = LoginEncryption( strKeyStart , strPassword ) ;
                //JAVAの時間の基準を1970年1月1日に合わせる
                dtNow = DateTime.Now;
                dtBasePoint = new DateTime();
                // Each AddYears, AddMonths, AddDays, AddHours, AddMinutes and AddSeconds step
                // moves one field of the current local time to its base value. The result is
                // midnight on the first day of the base year, with the milliseconds of now left in
                // place: at 10:00:05.250 the base ends in 00:00:00.250.
                dtBasePoint = dtNow.AddYears( 1970 - dtNow.Year );
                dtBasePoint = dtBasePoint.AddMonths( 1 - dtBasePoint.Month );
                dtBasePoint = dtBasePoint.AddDays( 1 - dtBasePoint.Day );
                dtBasePoint = dtBasePoint.AddHours( -dtBasePoint.Hour );
                dtBasePoint = dtBasePoint.AddMinutes( -dtBasePoint.Minute );
                dtBasePoint = dtBasePoint.AddSeconds( -dtBasePoint.Second );
                // The ToBinary difference divided by 10,000,000 ticks per second gives whole
                // elapsed seconds, truncated into a uint. The value is sent only as the TEMP query
                // field.
                nSeconds = (uint)((dtNow.ToBinary() - dtBasePoint.ToBinary()) / 10000000);
                // ログイン CGIアクセス
                strTemp = String.Format("/cgi-bin/ulogin.cgi?USER={0:s}&PASS={1:s}&KEY={2:s}&TEMP={3:d}",strUserEnc , strPassEnc , strKeyStart ,nSeconds ) ;
                // On failure, the full URI and the return code are written to the application log
                // before the LOGIN error code is returned.
                nRet = httpCtrl.HttpGet(  strTemp,  ref nTemp, ref strHttpResponse ) ;
                if( !httpCtrl.IsSuccess(  nRet )) {
                    SharedInstance.AppLog.Write( String.Format( "Err: Uri={0:s}{1:s} HttpState={2:d}",httpCtrl.UriText,strTemp , nRet ) );
                    return MakeDllRetCode( DllErrClass.LOGIN , nRet );
                }
                string	strUid ;
                // The response is upper-cased so that the LOGIN ERROR check ignores case. That
                // page is reported as class LOGIN with detail 401, although the HTTP call itself
                // succeeded.
                strUid = strHttpResponse.ToUpper() ;
                if( 0 <= strUid.IndexOf( "LOGIN ERROR" ) ) {
                        return MakeDllRetCode( DllErrClass.LOGIN , 401 ) ;
                }
            }
            // UID取得
            string strKeyWordU ;
            strKeyWordU = REG_KEYWORK_U;
            // The UID is the text between the first UID= and the next &HTML after it. For
            // ...UID=ab12&HTML=top.html the UID is ab12. If either marker is missing, the result
            // is INVALID_REST_SETTING_VALUE.
            nRet = strHttpResponse.IndexOf( strKeyWordU ) ;
            if( 0 > nRet)
            {
                return MakeDllRetCode( DllErrClass.LOGIN , DllErrDetail.INVALID_REST_SETTING_VALUE ) ;
            }

            nHttpRet = strHttpResponse.IndexOf( REG_KEYWORK_H , strKeyWordU.Length + nRet ) ;
            if( 0 > nHttpRet)
            {
                return MakeDllRetCode( DllErrClass.LOGIN , DllErrDetail.INVALID_REST_SETTING_VALUE) ;
            }

            // Start is the index of UID= plus its four characters, and the length runs from there
            // to the &HTML match.
            strUID = strHttpResponse.Substring( strKeyWordU.Length + nRet , nHttpRet - nRet - strKeyWordU.Length ) ;

            // 値返し
            return MakeDllRetCode( DllErrClass.NORMAL , (DllErrDetail)DllErrClass.NORMAL );
        }
        //　ログインCGI実行（オーバーロード）
        public int Login( int nIPv4Addr,
                    int nHttpPortNo,
                   string strUserName,
                   string strPassword,
                   ref string strUID
                    )
        {
            IPAddress ipHost = new IPAddress( Network.IntIPv4AddrToByteArry( nIPv4Addr));

            return Login( ipHost , nHttpPortNo , strUserName ,strPassword , ref strUID );
        }

        //　ログアウトCGI実行
        public int Logout( InfoIpAddr InfoIpAddr, string strUID)
        {
            // A null address is refused before any conversion, with class LOGOUT.
            if (null == InfoIpAddr) {
                return MakeDllRetCode(DllErrClass.LOGOUT, DllErrDetail.INVALID_PARAMETERS);
            }
            IPAddress ipHost = new IPAddress(Network.IntIPv4AddrToByteArry(InfoIpAddr.IpAddr));

            return Logout(ipHost, InfoIpAddr.HttpPortNo, strUID);
        }


        //　ログアウトCGI実行（オーバーロード）
        public int Logout( IPAddress iPAddr, int nHttpPortNo , string strUID)
        {
            int nRet ;
            ProtocolHttp httpCtrl ;
            string strKeyWord ;
            int nHttpRet ;
            string strHttpResponse = null ;

            // A null UID returns a code built from the raw numbers 7045 and 5001 instead of the
            // named classes.
            if( null == strUID) {
                    return MakeDllRetCode( 7045 , 5001 );
            }

            // No credentials are given here; the logout request carries only the session UID in
            // its query.
            httpCtrl = new ProtocolHttp( iPAddr, nHttpPortNo );
            httpCtrl.TimeoutSend = 60 * 1000 ;
            httpCtrl.TimeoutRecv = httpCtrl.TimeoutSend ;

            strKeyWord = String.Format( "/cgi-bin/logout.cgi?UID={0:s}" , strUID ) ;

            // ログイン CGIアクセス
            nHttpRet = -1;
            strHttpResponse = null;
            nRet = httpCtrl.HttpGet(  strKeyWord,  ref nHttpRet, ref strHttpResponse ) ;
            if( !httpCtrl.IsSuccess(  nRet )) {
                // Unlike Login, the log line records the HTTP state returned in nHttpRet.
                SharedInstance.AppLog.Write( String.Format( "Err: Uri={0:s}{1:s} HttpState={2:d}",httpCtrl.UriText,strKeyWord , nHttpRet ) );
                return MakeDllRetCode( DllErrClass.LOGOUT , nRet );
            }
            return MakeDllRetCode( DllErrClass.NORMAL, DllErrDetail.SUCCESS );
        }
        //　ログアウトCGI実行（オーバーロード）
        public int Logout( int nIPv4Addr, int nHttpPortNo , string strUID)
        {
            IPAddress ipHost = new IPAddress( Network.IntIPv4AddrToByteArry( nIPv4Addr));

            return Logout( ipHost , nHttpPortNo , strUID );
        }

        //----------- Download系メソッド -------------
        //　デフォルト値入りレコーダ設定取得
        public int GetDefaultRecorderProperty( int nModelNo , string strUID ,
            ref PropRecorder propRecorder)
        {
            // The ref parameter points at the new object before DefaultInitial runs, so the
            // defaults are filled straight into the object the caller receives. strUID is not
            // used, and the call reports success every time.
            PropRecorder propRet = new PropRecorder();
            propRecorder = propRet;

            propRet.ModelNo = nModelNo;
            propRecorder.DefaultInitial();

            return MakeDllRetCode( DllErrClass.NORMAL, DllErrDetail.SUCCESS );
        }

        public int GetDefaultRecorderProperty( int nModelNo , string strUserName , string strPassword,
        ref PropRecorder propRecorder)
        {
            // Same as the UID overload; the user name and password are ignored.
            PropRecorder propRet = new PropRecorder();
            propRecorder = propRet;

            propRet.ModelNo = nModelNo;
            propRecorder.DefaultInitial();

            return MakeDllRetCode( DllErrClass.NORMAL, DllErrDetail.SUCCESS );
        }
        //　レコーダ構成情報取得
        public int DownloadRecorderStructure(  int nModelNo ,
                                        InfoIpAddr InfoIpAddr ,
                                        string strUID ,
                                        ref RecorderStructure recorderStructure
                                        )
        {
            return  MakeDllRetCode( DllErrClass.NORMAL, DllErrDetail.SUCCESS );
        }

        public int DownloadRecorderStructure(  int nModelNo ,
                                        InfoIpAddr InfoIpAddr ,
                                        string strUserName ,
                                        string strPassword ,
                                        ref RecorderStructure recorderStructure
                                        )
        {
            // f_DB is always true, so the camera-page pass below runs exactly when bCamKindSearch
            // was set.
            bool f_DB = true ;
            string strUID  ;
            int nRet ;
            RecorderStructure recSt = new RecorderStructure() ;

// hdrinfo.cgi を用いてレコーダ情報抽出
            nRet = AnalyzeRecorderHdrInfoCGI( InfoIpAddr, recSt ) ;
            if( 0 != nRet) {
                    return nRet ;
            }

            bool   bCamKindSearch = false ;

            // Only these four exact model strings get the second, login-protected camera-setup
            // pass; every other model relies only on the hdrinfo.cgi data.
            if(  "WJ-ND300" == recSt.RecInfo.m_strRecModel
                ||  "WJ-ND300A" == recSt.RecInfo.m_strRecModel
                ||  "DG-ND300" == recSt.RecInfo.m_strRecModel
                ||  "DG-ND300A" == recSt.RecInfo.m_strRecModel
            ) {
                bCamKindSearch = true ;
            }

// ログイン
            strUID = "" ;
            // A failed login returns the bare code 13, not a MakeDllRetCode value.
            if( !IsSuccess( Login( InfoIpAddr , strUserName , strPassword , ref strUID) ) ) {
                    return 13 ;
            }

// nwcamsetup.htmlを用いてカメラ設定情報抽出
            if( f_DB == bCamKindSearch ) {
                    // On failure, the method logs out before returning, so the session opened
                    // above is closed.
                    nRet = AnalyzeRecorderNwCamSetupCGI( InfoIpAddr , strUID , recSt) ;
                if( 0 != nRet )
                {
                    Logout( InfoIpAddr , strUID) ;
                    return nRet ;
                }
            }

// ログアウト
            if( null != strUID )
            {
                    // A logout failure also yields 13, and in that case recorderStructure is not
                    // assigned.
                    if( !IsSuccess( Logout( InfoIpAddr , strUID) ) ) {
                        return 13 ;
                    }
            }
            // recorderStructure is assigned only after every step has succeeded, so on any error
            // the caller's reference stays as it was.
            recorderStructure = recSt ;

            return  0 ;
        }


        //　レコーダ設定ダウンロード要求
        public int DownloadRecorderProperty( int nModelNo , InfoIpAddr InfoIpAddr , string strUID)
        {
            int	idx ;

            // Queues one download slot; nothing is sent until a Start method runs. Once REC_MAX
            // slots are filled, the call fails with CONNECTION_VOLUME_LIMIT_EXCEEDED and the queue
            // is left unchanged.
            idx = rec_ptr ;
            if( idx >= REC_MAX ) {
                return MakeDllRetCode( DllErrClass.DOWNLOAD_REST_SETTING , DllErrDetail.CONNECTION_VOLUME_LIMIT_EXCEEDED);
            }
            // Clears any preliminary-download state left in this index by an earlier run.
            f_upload_err[idx] = 0 ;
            xnModelNo[rec_ptr] = nModelNo ;
            xinfoIpAddr[rec_ptr] = InfoIpAddr ;
            xstrUID[rec_ptr] = strUID ;
            // Gives the slot an empty PropRecorder; EndUpDownProc replaces it with a new one that
            // holds the downloaded data, or with null on failure.
            xpropRecorder[rec_ptr] = new PropRecorder( );
            rec_ptr ++ ;

            return MakeDllRetCode( DllErrClass.NORMAL , DllErrDetail.SUCCESS);
        }

        public int DownloadRecorderProperty( int nModelNo , InfoIpAddr InfoIpAddr , string strUserName , string strPassword)
        {
            int	idx ;

            // Same queuing as the UID overload, but it stores a user name and password, which the
            // download uses instead of a session id.
            idx = rec_ptr ;
            if( idx >= REC_MAX ) {
                return MakeDllRetCode( DllErrClass.DOWNLOAD_REST_SETTING , DllErrDetail.CONNECTION_VOLUME_LIMIT_EXCEEDED);
            }
            f_upload_err[idx] = 0 ;
            xnModelNo[rec_ptr] = nModelNo ;
            xinfoIpAddr[rec_ptr] = InfoIpAddr ;
            xstrUserName[rec_ptr] = strUserName ;
            xstrPassword[rec_ptr] = strPassword ;
            xpropRecorder[rec_ptr] = new PropRecorder( );
            rec_ptr ++ ;

            return MakeDllRetCode( DllErrClass.NORMAL , DllErrDetail.SUCCESS);
        }
        //　レコーダ設定ダウンロード要求（オーバーロード）
        public int DownloadRecorderProperty( int nModelNo , int nIpAddr,
        int nHttpPortNo , int nFtpPortNo ,
        string strUserName , string strPassword ,
        string strSavePathFile
        )
        {
            int	idx ;

            idx = rec_ptr ;
            if( idx >= REC_MAX ) {
                return MakeDllRetCode( DllErrClass.DOWNLOAD_REST_SETTING , DllErrDetail.CONNECTION_VOLUME_LIMIT_EXCEEDED);
            }

            f_upload_err[idx] = 0 ;
            xnModelNo[rec_ptr] = nModelNo ;
            // The address object carries only the IP and the HTTP port. The FTP port and the save
            // folder go into separate arrays, and the PropRecorder slot stays null.
            xinfoIpAddr[rec_ptr] = new InfoIpAddr(nIpAddr, 0 , 0, null, nHttpPortNo ,false);
            xFtpPortNo[rec_ptr] = nFtpPortNo ;
            xstrUserName[rec_ptr] = strUserName ;
            xstrPassword[rec_ptr] = strPassword ;
            // The save folder is later extended with the file name the worker reports, in
            // New_DownloadSaveCallBack or New2_DownloadSaveCallBack.
            xstrPath[rec_ptr] = strSavePathFile ;
            xpropRecorder[rec_ptr] = null;
            rec_ptr ++ ;
            return MakeDllRetCode( DllErrClass.NORMAL , DllErrDetail.SUCCESS);
        }

        // ダウンロード実行
        public int StartDownloadRecorderProperty( DelegateCallbackChangedExecuteState callbackDownloadState)
        {
            // Each delegate overload stores its callback in a field, then passes the empty
            // EndDownLoad_X as the CallBackRec. Results therefore reach the caller through the
            // stored delegate.
            SaRecStdAfx3.ssFileWrite("■ SARecControl::StartDownloadRecorderProperty()の呼び出し(2008年10月版)" ) ;
            m_callbackUpDownloadState = callbackDownloadState ;
            CallBackRec	callbackDwnld;
            // Without an explicit mode, downloads run as Up_Down_No_Dummy.
            xUpDnMode = Up_Down_No_Dummy ;
            callbackDwnld = new CallBackRec(EndDownLoad_X);
            return StartDownloadRecorderPropertyExe(callbackDwnld);
        }

        public int StartDownloadRecorderProperty( DelegateCallbackChangedExecuteState callbackDownloadState , int UpDnMode)
        {
            SaRecStdAfx3.ssFileWrite("■ SARecControl::StartDownloadRecorderProperty()の呼び出し(2008年10月版) UpDnMode =" + UpDnMode ) ;
            m_callbackUpDownloadState = callbackDownloadState ;
            CallBackRec	callbackDwnld;
            // The caller's mode is stored unchecked; EndUpDownProc and the upload paths later
            // compare it with Up_Down_Dummy.
            xUpDnMode = UpDnMode;
            callbackDwnld = new CallBackRec(EndDownLoad_X);
            return StartDownloadRecorderPropertyExe(callbackDwnld);
        }
        public int StartDownloadRecorderProperty( CallbackRecDownUpload callbackDownload)
        {
            SaRecStdAfx3.ssFileWrite("■ SARecControl::StartDownloadRecorderProperty()の呼び出し(指定単一機器のダウンロード) 2008年1月" ) ;
            m_callbackUpDown = callbackDownload ;
            CallBackRec	callbackDwnld;
            xUpDnMode = Up_Down_No_Dummy ;
            callbackDwnld = new CallBackRec(EndDownLoad_X);
            return StartDownloadRecorderPropertyExe(callbackDwnld);
        }

        // ダウンロード実行（オーバーロード）
        public int StartDownloadRecorderProperty(  CallBackRec callbackDownload )
        {
            // Passes the caller's own CallBackRec straight through; no delegate field is set here.
            xUpDnMode = Up_Down_No_Dummy;
            return StartDownloadRecorderPropertyExe(callbackDownload ) ;
        }

        public int StartDownloadRecorderProperty(  CallBackRec callbackDownload , int UpDnMode)
        {
            SaRecStdAfx3.ssFileWrite("■ SARecControl::StartDownloadRecorderProperty()の呼び出し(2008年1月版)" ) ;
            xUpDnMode = UpDnMode;
            return StartDownloadRecorderPropertyExe(callbackDownload ) ;
        }

        public int UploadRecorderIP( string strMacAddr, InfoIpAddr NewInfoIpAddr )
        {
            // 新楽ＢＡＳＩＣ専用
            return MakeDllRetCode( DllErrClass.NORMAL, DllErrDetail.SUCCESS );
        }
#endregion

#region　レコーダ設定アップロード
        public int UploadRecorderProperty( int nModelNo , InfoIpAddr InfoIpAddr , string strUserName , string strPassword , PropRecorder propRecorder)
        {
            // The object overload needs a settings object and throws when it is null, before any
            // slot is touched.
            if( null == propRecorder ) {
                throw new System.ArgumentNullException( "propRecorder");
            }

            // When the queue is full, the method logs the condition and returns
            // CONNECTION_VOLUME_LIMIT_EXCEEDED without queuing anything.
            if( rec_ptr >= REC_MAX) {
                SaRecStdAfx3.ssFileWrite("■ UploadRecorderProperty()内で if(rec_ptr >= REC_MAX)で終了"  ) ;
                return MakeDllRetCode( DllErrClass.UPLOAD_REST_SETTING , DllErrDetail.CONNECTION_VOLUME_LIMIT_EXCEEDED) ; //速度向上対応
            }

            // A PropRecorder whose model number was changed after creation is still queued, but
            // its slot records PROHIBITED_CHANGES_DEVICE_MODEL_TYPE in nPreDllRetCode.
            if( propRecorder.f_change) {
                SaRecStdAfx3.ssFileWrite("PropRecorder の ModelNo が途中で変更された後なので、アップロード出来ない。"  ) ;
                nPreDllRetCode[rec_ptr] = MakeDllRetCode( DllErrClass.UPLOAD_REST_SETTING , DllErrDetail.PROHIBITED_CHANGES_DEVICE_MODEL_TYPE);
            }

            f_upload_err[rec_ptr] = 0 ;
            xnModelNo[rec_ptr] = nModelNo ;
            xinfoIpAddr[rec_ptr] = InfoIpAddr;
            xstrUserName[rec_ptr] = strUserName ;
            xstrPassword[rec_ptr] = strPassword ;
            // Stores the caller's object itself. StartUploadRecorderAllProperty later copies it
            // into tmp_xpropRecorder and puts a fresh object in this slot to receive the
            // preliminary download.
            xpropRecorder[rec_ptr] = propRecorder;
            rec_ptr ++ ;

            return MakeDllRetCode( DllErrClass.NORMAL , DllErrDetail.SUCCESS);
        }
        //　レコーダ設定アップロード（オーバーロード）
        public int UploadRecorderProperty( int nModelNo , int nIpAddr, int nHttpPortNo , int nFtpPortNo , string strUserName , string strPassword , string strPropPathFile)
        {
            int i ;
            PropRecorder xp1 = null ;
            DeviceFileFormat fileFormat = null ;

            InfoIpAddr IpAddr;
            // The address object carries only the IP and the HTTP port, just as in the file-based
            // download overload.
            IpAddr = new InfoIpAddr(nIpAddr, 0 , 0, null, nHttpPortNo ,false);

            if( rec_ptr >= REC_MAX) {
                return MakeDllRetCode( DllErrClass.UPLOAD_REST_SETTING , DllErrDetail.CONNECTION_VOLUME_LIMIT_EXCEEDED) ;
            }

            // For the three XML-based models, the settings file is parsed into a PropRecorder and
            // queued through the object overload. Every other model queues the file path and FTP
            // port as they are.
            if(REC_300_MODEL == nModelNo || REC_300A_MODEL == nModelNo || REC_200_MODEL == nModelNo )
            {
                    xstrPath[rec_ptr] = strPropPathFile ;
                    xp1 = new PropRecorder() ;

                    // Each earlier slot gets this call's path. When a path was given, the first
                    // earlier slot that holds a PropRecorder is copied, along with its pre-error,
                    // instead of parsing the file again. With slots 0 and 1 already holding
                    // objects, a third call copies slot 0.
                    for( i = 0 ; i < rec_ptr ; i++)
                    {
                            xstrPath[i] = strPropPathFile ;
                            if( null != strPropPathFile && null != xpropRecorder[i])
                            {
                                xp1 = new PropRecorder( xpropRecorder[i]) ;
                                nPreDllRetCode[rec_ptr] = nPreDllRetCode[i] ;
                                break;
                            }
                    }

                    // i reaches rec_ptr only when no earlier slot was reused, and only then is the
                    // file converted.
                    if(rec_ptr <= i)
                    {
                        fileFormat = new DeviceFileFormat( );

                        try
                        {
                        if (0 == fileFormat.ConvertFileRecSetup(strPropPathFile, ref xp1))
                        {
                        }
                            else {
                                SaRecStdAfx3.ssFileWrite("■ xmlファイル異常を検出 ■ " + SaRecStdAfx3.convertADDRtoString((uint)nIpAddr)) ;
                                // When conversion fails, the slot still gets the default
                                // PropRecorder built above, but ILLEGAL_TYPE_REST_SETTING_FILE is
                                // recorded as its pre-error.
                                nPreDllRetCode[rec_ptr] = MakeDllRetCode( DllErrClass.UPLOAD_REST_SETTING , DllErrDetail.ILLEGAL_TYPE_REST_SETTING_FILE);
                            }
                        }
                        finally
                        {
                            // The converter is disposed in finally, so it is released even if
                            // ConvertFileRecSetup throws.
                            fileFormat.Dispose();
                        }
                    }
                    // xp1 is never null here, so the object overload's null check cannot throw,
                    // and its capacity check repeats the one above. Its return value is not used.
                    UploadRecorderProperty( nModelNo , IpAddr, strUserName , strPassword , xp1);
            }
            else
            {
                    // Path-based queuing for other models. The PropRecorder slot keeps whatever
                    // value the last reset left in it.
                    f_upload_err[rec_ptr] = 0 ;
                    xnModelNo[rec_ptr] = nModelNo ;
                    xinfoIpAddr[rec_ptr] = IpAddr;
                    xFtpPortNo[rec_ptr] = nFtpPortNo ;
                    xstrUserName[rec_ptr] = strUserName ;
                    xstrPassword[rec_ptr] = strPassword ;
                    xstrPath[rec_ptr] = strPropPathFile ;
                    rec_ptr++ ;
            }
            return MakeDllRetCode( DllErrClass.NORMAL , DllErrDetail.SUCCESS);
        }

        // アップロード実行(2008.10)
        public int StartUploadRecorderProperty( DelegateCallbackChangedExecuteState callbackDownloadState)
        {
            // This overload always takes the download-first path with NTP off, whatever the
            // recorder models are.
            SaRecStdAfx3.ssFileWrite("■ SARecControl::StartUploadRecorderProperty()の呼び出し(2008年10月版)" ) ;
            m_callbackUpDownloadState = callbackDownloadState;
            CallBackRec	callbackDwnlds;
            callbackDwnlds = new CallBackRec(EndUpLoad_X);
            xUpDnMode = Up_Down_No_Dummy;
            xntpMode = NTP_Off ;
            return StartUploadRecorderAllProperty(callbackDwnlds);
        }
        public int StartUploadRecorderProperty( DelegateCallbackChangedExecuteState callbackDownloadState , int UpDnMode , int ntpMode)
        {
            SaRecStdAfx3.ssFileWrite("■ SARecControl::StartUploadRecorderProperty()の呼び出し(2008年10月版) UpDnMode =" + UpDnMode ) ;
            xUpDnMode = UpDnMode;
            xntpMode = ntpMode ;
            m_callbackUpDownloadState = callbackDownloadState;
            CallBackRec	callbackDwnlds;
            callbackDwnlds = new CallBackRec(EndUpLoad_X);
            // Up_Down_Dummy uploads straight to the single given device. Any other mode first
            // downloads the current settings of the recorders that support it.
            if( Up_Down_Dummy == xUpDnMode ) {
                return StartUploadRecorderPropertyExe(callbackDwnlds);	  //　指定した単一機器だけをアップロード <--  工場出荷状態
            } else {
                return   StartUploadRecorderAllProperty(callbackDwnlds); //　同一ネットワーク内の各機器をアップロード -->  レコーダ出荷状態
            }
        }

        public int StartUploadRecorderProperty( CallbackRecDownUpload callbackUpload)
        {
            SaRecStdAfx3.ssFileWrite("■ SARecControl::StartUploadRecorderProperty()の呼び出し(2008年1月版)") ;
            m_callbackUpDown = callbackUpload;
            CallBackRec	callbackDwnlds;
            callbackDwnlds = new CallBackRec(EndUpLoad_X);
            // Like the first delegate overload, but it reports through m_callbackUpDown with
            // (error, model, address).
            xUpDnMode = Up_Down_No_Dummy ;
            xntpMode = NTP_Off ;
            return StartUploadRecorderAllProperty(callbackDwnlds);
        }

        // アップロード実行（オーバーロード）
        public int StartUploadRecorderProperty(  CallBackRec callbackUpload )
        {
            // Calls the direct upload without a preliminary download, using the caller's
            // CallBackRec.
            xUpDnMode = Up_Down_No_Dummy ;
            xntpMode = NTP_Off ;
            return StartUploadRecorderPropertyExe(callbackUpload ) ;
        }
        public int StartUploadRecorderProperty(  CallBackRec callbackUpload , int UpDnMode , int ntpMode )
        {
            xUpDnMode = UpDnMode ;
            xntpMode = ntpMode ;
            // Chooses the path the same way as the delegate overload that takes a mode, but passes
            // the caller's own CallBackRec.
            if( Up_Down_Dummy == xUpDnMode ) {
                return StartUploadRecorderPropertyExe(callbackUpload ) ;	  //　指定した単一機器だけをアップロード <--  工場出荷状態
            } else {
                return   StartUploadRecorderAllProperty(callbackUpload ); //　同一ネットワーク内の各機器をアップロード -->  レコーダ出荷状態
            }
        }
#endregion
        

#region　カメラ情報の取得
        public int GetInfo( int  nDeviceType,
          InfoIpAddr InfoIpAddr,
          string strUserName,
          string strPassword,
          ref RecInfo recorderVersion)
        {
            string  strTemp ;
            int     nStreamIdx ;
            string  strHttpResponse  = null;
            // GetHttpResponse overwrites this starting value with the ProtocolHttp return code,
            // which is then wrapped in the RECORDER_INFO class on failure.
            int nRet = 5000 ;
            RecInfo recVer ;


            // HTTP つかって getinfoCGI を実行するよ
            if( false == GetHttpResponse( InfoIpAddr , strUserName , strPassword , "/cgi-bin/getinfo.cgi" ,ref strHttpResponse, ref nRet) )
            {
                return MakeDllRetCode(DllErrClass.RECORDER_INFO, nRet);	//HTTP通信エラー
            }

            // バージョン情報抽出
            String mac = SaRecStdAfx3.get_Item_ss2( strHttpResponse, "MAC=");
            // A null result for any of MAC=, VERSION= or NAME= is treated as a reply from a device
            // that is not a target, and the method ends with INVALID_REST_SETTING_VALUE.
            if( null == mac ) {
                return MakeDllRetCode(DllErrClass.RECORDER_INFO, DllErrDetail.INVALID_REST_SETTING_VALUE); //対象機器ではない
            }
            // Each value is cut at its first '<', so trailing markup goes: abc<br> becomes abc. A
            // '<' at index 0 is kept, because the test is 0 < index.
            nStreamIdx = mac.IndexOf( "<" ,0 ) ;
            if(0 < nStreamIdx) {
                mac = mac.Remove( nStreamIdx ) ;
            }

            strTemp = SaRecStdAfx3.get_Item_ss2( strHttpResponse, "VERSION=");
            if( null == strTemp ) {
                return MakeDllRetCode(DllErrClass.RECORDER_INFO, DllErrDetail.INVALID_REST_SETTING_VALUE); //対象機器ではない
            }
            nStreamIdx = strTemp.IndexOf( "<" ,0 ) ;
            if(0 < nStreamIdx )	{
                strTemp = strTemp.Remove( nStreamIdx ) ;
            }

            // The raw version text is turned into display form before it is stored and logged.
            strTemp = SaRecStdAfx3.DispConvCamVer( strTemp );

            String name = SaRecStdAfx3.get_Item_ss2( strHttpResponse, "NAME=");
            if( null == name ) {
                return MakeDllRetCode(DllErrClass.RECORDER_INFO, DllErrDetail.INVALID_REST_SETTING_VALUE); //対象機器ではない
            }
            nStreamIdx = name.IndexOf( "<" ,0 ) ;
            if(0 < nStreamIdx) {
                name = name.Remove( nStreamIdx ) ;
            }

            // Only the MAC, the software version and the model name come from the reply; MAC2,
            // MAC3 and HardVersion are set to empty strings.
            recVer = new RecInfo();
            recVer.MAC1 = mac ;
            recVer.MAC2 = "";
            recVer.MAC3 = "";
            recVer.SoftVersion = strTemp ;
            recVer.HardVersion = "" ;
            recVer.Model = name;
            recorderVersion = recVer ;
            SaRecStdAfx3.ssFileWrite(-1, "★☆OK☆★ RecInfo()->inf->MAC        ：[" +mac +"]" ) ;
            SaRecStdAfx3.ssFileWrite(-1, "★☆OK☆★ RecInfo()->inf->SoftVersion：[" +strTemp +"]" ) ;
            SaRecStdAfx3.ssFileWrite(-1, "★☆OK☆★ RecInfo()->inf->Model      ：[" +name +"]" ) ;
            return MakeDllRetCode( DllErrClass.NORMAL , DllErrDetail.SUCCESS);
        }
#endregion
        
#region　独自のカメラ情報取得ソース＆更新用ソースリスト 
        /// <summary>
        /// HTTPリソースを取得します。
        /// </summary>
        /// <returns> HTTPで成功したか、失敗したかを返します。</returns>
        public bool GetHttpResponse( InfoIpAddr InfoIpAddr , string strUserName , string strPassword,
            string sshttp , ref string sResponse , ref int nRet)
        {
            //使用する変数の宣言
            int  i ;
            String  strIpAddr ;		// ＩＰアドレス
            byte[] responedata = null ;
            char[] response ;
            int  nPortNo ;
            int  nHttpRet;

            String strHostAddress = null ;
            String strExtra = null ;

            ProtocolHttp httpclient = null;

            // システムドからのIPアドレスの変換と、ホストアドレスの登録
            strIpAddr =SaCamStdafx2.convertADDRtoString((uint)InfoIpAddr.IpAddr) ;
            nPortNo = InfoIpAddr.HttpPortNo ;

            httpclient = new ProtocolHttp();
            httpclient.HostAddress = strIpAddr ;
            httpclient.TimeoutSend = 60*1000 ;
            httpclient.TimeoutRecv = 60*1000 ;
            // Retries are turned off, so a single failed GET fails the call.
            httpclient.RetryInterval = 0;
            httpclient.RetryCnt = 0;
            httpclient.PortNo = nPortNo ;
            httpclient.UserName = strUserName ;
            httpclient.Password = strPassword ;
            responedata = null;

            strHostAddress = string.Empty ;
            strExtra = string.Empty ;

            nHttpRet = 200;
            // This overload returns the body as raw bytes; strHostAddress and strExtra are filled
            // by the call but not used here.
            nRet = httpclient.HttpGet(sshttp , ref nHttpRet, ref responedata , ref strHostAddress , ref strExtra);
            if( !httpclient.IsSuccess(nRet)) {
                SaRecStdAfx3.ssFileWrite(-1, "★☆Err☆★ [" + sshttp + "]の戻りが " + nRet.ToString() + "番") ;	//「受信失敗」
                return false;
            }

            //バイト配列を文字配列に直す
            int responedataLength ;
            // Each byte becomes the char with the same code, so multi-byte UTF-8 text appears as
            // several characters and is not decoded.
            responedataLength = responedata.Length ;
            response = new char[responedataLength ];
            for(i = 0 ; i < responedataLength ; i ++ ){
                    response[i]= Convert.ToChar( responedata[i] ) ;
            }

            //文字配列から文字列に直す
            sResponse = new String(response) ;
            return true ;
        }
        // 指定したファームウェアのSystemVersionを取得（派生クラスで実装）
        protected virtual bool GetCurrentFirmwareSystemVersion(String httpCgiResponse , ref String firmwareVersion , ref String hardVersion)
        {
            // The base version returns false, which makes the public overload report 5025. A
            // derived class may override it to parse the response.
            return false ;
        }
        protected virtual bool GetCurrentFirmwareSystemVersion(string 	httpCgiResponse ,
	    ref string firmwareVersion )
        {
            return false;
        }

        //　指定したファームウェアのSystemVersionを取得（オーバーロード）
        public virtual int GetCurrentFirmwareSystemVersion(IPAddress ipAddr , int nHttpPortNo , string strUser,string strPass, ref String firmwareVersion , ref String hardVersion)
        {
            ProtocolHttp httpCtrl ;
            int nRet  ;
            int nHttpState = 0 ;
            String cgiResponse = null ;
            String keyString ;

            keyString = CGIGetCurrentDetailFirmwareVersion ;

            // HTTP GET

            httpCtrl = CreateHttpCtrl(ipAddr ,nHttpPortNo ,  strUser ,strPass );
            // Up to two retries, one second apart.
            httpCtrl.RetryCnt = 2 ;
            httpCtrl.RetryInterval = 1000 ;


            nRet = httpCtrl.HttpGet( keyString , ref nHttpState , ref cgiResponse ) ;
            if( !httpCtrl.IsSuccess( nRet)) {
                // The log line is labelled getinfo, although the request goes to the path from
                // CGIGetCurrentDetailFirmwareVersion.
                SharedInstance.AppLog.Write( String.Format( "CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}",httpCtrl.UriText , "getinfo" , nHttpState , cgiResponse , httpCtrl.LastOsError ));
                return MakeDllRetCode(DllErrClass.GET_VERSION , nRet);
            }

            if( false == GetCurrentFirmwareSystemVersion(cgiResponse , ref firmwareVersion , ref hardVersion)) {
                    // A parse failure returns the bare code 5025, not a MakeDllRetCode value.
                    return 5025 ;
            }

            return MakeDllRetCode( DllErrClass.NORMAL , DllErrDetail.SUCCESS);
        }

        public override int GetCurrentFirmwareSystemVersion(IPAddress ipAddr , int nHttpPortNo , string strUser,string strPass, ref String firmwareVersion)
        {
            ProtocolHttp httpCtrl ;
            int nRet ;
            int nHttpState = 0 ;
            String cgiResponse = null ;
            String keyString ;

            keyString = CGIGetCurrentDetailFirmwareVersion ;

            // HTTP GET

            httpCtrl = CreateHttpCtrl(ipAddr ,nHttpPortNo ,  strUser ,strPass );
            httpCtrl.RetryCnt = 2 ;
            httpCtrl.RetryInterval = 1000 ;


            nRet = httpCtrl.HttpGet( keyString , ref nHttpState , ref cgiResponse ) ;
            if( !httpCtrl.IsSuccess( nRet)) {
                SharedInstance.AppLog.Write( String.Format( "CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}",httpCtrl.UriText , "getinfo" , nHttpState , cgiResponse , httpCtrl.LastOsError ));
                return MakeDllRetCode(DllErrClass.GET_VERSION , nRet);
            }

            // Same sequence as the overload above, but only the firmware version is asked for.
            if( false == GetCurrentFirmwareSystemVersion(cgiResponse , ref firmwareVersion )) {
                    return 5025 ;
            }

            return MakeDllRetCode( DllErrClass.NORMAL , DllErrDetail.SUCCESS);
        }
#endregion

#region　更新用ソース
        public int UpdateFirmware( int modelNo , IPAddress iPAddr ,	int httpPortNo,
            string strUserName , string strPassword,
            String systemVersionUpFile,
            String osVersionUpFile,
            String extVersionUpFile)
        {
            StGetInfo beforeGetinf = null ;
            // Starts with a null StGetInfo and forwards through the ref overload, so the caller
            // gets no pre-update information back.
            return UpdateFirmware( modelNo , iPAddr , httpPortNo , strUserName , strPassword , systemVersionUpFile , osVersionUpFile , extVersionUpFile , ref beforeGetinf);
        }

        public int UpdateFirmware( int modelNo , int nIPv4Addr, int nHttpPortNo ,
            string strUserName , string strPassword,
            string systemVersionUpFile,
            String osVersionUpFile,
            String extVersionUpFile,
            ref StGetInfo beforeGetinf)
        {
            IPAddress	ipHost ;

            // The integer IPv4 value is turned into an IPAddress, and the IPAddress overload does
            // the update.
            ipHost = new IPAddress(Network.IntIPv4AddrToByteArry(nIPv4Addr));

            return UpdateFirmware( modelNo , ipHost , nHttpPortNo , strUserName , strPassword ,
                                    systemVersionUpFile , osVersionUpFile , extVersionUpFile , ref beforeGetinf);
        }

        //　ファームウェア更新（オーバーロード）
        public int UpdateFirmware( int modelNo , int nIPv4Addr, int nHttpPortNo ,
            string strUserName , string strPassword ,
            string systemVersionUpFile ,
            String osVersionUpFile,
            string extVersionUpFile)
        {
            IPAddress	ipHost ;
            StGetInfo beforeGetinf = null ;

            ipHost = new IPAddress(Network.IntIPv4AddrToByteArry(nIPv4Addr));

            return UpdateFirmware( modelNo , ipHost , nHttpPortNo , strUserName , strPassword ,
                                    systemVersionUpFile , osVersionUpFile , extVersionUpFile , ref beforeGetinf);
        }
#endregion

#region　ND300Series用追加コーディング
        public int	wait_ND() {
            // recUpDown must already exist; this call only forwards to the worker.
            return (recUpDown.wait_ND());
        }

        // EtherFlag、nd4v ファイル名を初期にするね
        public void	clear_ether_rec(int mode)
        {
            int i ;

            // Resets all REC_MAX entries of SaRecStdAfx3.ether_rec and the SaCamStdafx2
            // model-name, MAC and version tables to empty values, whatever mode is passed.
            for( i = 0 ; i < REC_MAX ; ++i) {
                SaRecStdAfx3.ether_rec[i].check		= false;
                SaRecStdAfx3.ether_rec[i].rec_inf	= -1;
                SaRecStdAfx3.ether_rec[i].ip_addr	="";
                SaRecStdAfx3.ether_rec[i].http_port = -1;
                SaRecStdAfx3.ether_rec[i].ftpPort	= -1;
                SaRecStdAfx3.ether_rec[i].addr		= "";
                SaRecStdAfx3.ether_rec[i].pass		= "";
                SaRecStdAfx3.ether_rec[i].path		= "";
                SaRecStdAfx3.ether_rec[i].error		= MakeDllRetCode( DllErrClass.NORMAL, DllErrDetail.SUCCESS  );

                String ModelName = "";
                SaCamStdafx2.ModelName[i]=ModelName;
                String camMAC = "";
                SaCamStdafx2.camMAC[i]=camMAC;
                String camVersion = "";
                SaCamStdafx2.camVersion[i]=camVersion;
            }

            return ;
        }


        // ver取る
        protected string get_xml_ver(string ss, string ss1 , string ss2)
        {
            // Returns the text of the last tag before the first </td> that follows ss2, which is
            // itself searched for after the first ss1. For ss = ...Ver<td><b>1.20</td>, with ss1
            // Ver and ss2 <td>, the result is 1.20. An empty string comes back when a marker is
            // missing or no '>' lies between them.
            int StartFlag = 0 ;
            if( !String.IsNullOrEmpty(ss) )
            {
                StartFlag = ss.IndexOf( ss1 ) ;
            }

            if( 0 > StartFlag )
            {
                return "" ;
            }

            StartFlag = ss.IndexOf( ss2 , StartFlag) ;
            if( 0 > StartFlag )
            {
                return "" ;
            }

            int EndLen ;
            EndLen = ss.IndexOf( "</td>" ,StartFlag) ;

            if( 0 <= EndLen && StartFlag <= EndLen )
            {
                int s_temp = EndLen ;
                if(EndLen > StartFlag)
                {
                    bool f_found = false ;
                    // Scans backwards from </td> for the nearest '>', stopping just before
                    // StartFlag, so the value is whatever sits after the innermost opening tag.
                    do{
                        if(	ss[s_temp] == '>')
                        {	f_found = true ; break ;	}
                    }while(--s_temp > StartFlag)
                    ;
                    if( f_found )
                    {
                        return ss.Substring( s_temp+1 ,EndLen-s_temp-1) ;
                    }
                }

                return "" ;
            }
            else
            {
                return "" ;
            }
        }
#endregion

#region　独自のCGIコマンド＆ソース
        protected int ArrayInit()
        {
            // Puts every slot into its empty state and drops both delegate callbacks and the
            // first-download flag. Unlike InitialSARecControl, it also clears the Exe and Sat
            // latches, xStatus, DevInf, the UIDs, and the tmp_ and save snapshots.
            rec_ptr = 0;

            int i =0 ;

            for( i = 0 ; i < REC_MAX ; i++ ) {
                    xCommStatusExe[i] = false;
                    xCommStatusSat[i] = false;
                    xStatus[i] = - 1;
                    f_upload_err[i] = 0;
                    xnModelNo[i] = -1;
                    DevInf[i] = null ;
                    // 2 is the same value as eRetryBoot.TIMER_INI, the first post-upload wait.
                    retryTimer[i] = 2;
                    retryCounter[i] = 0;

                    xinfoIpAddr[i] = null ;
                    xstrUserName[i] = null ;
                    xstrUID[i] = null ;
                    xstrPassword[i] = null ;
                    xstrPath[i] = null;
                    xpropRecorder[i] = null;

                    tmp_xinfoIpAddr[i] = null;
                    tmp_xpropRecorder[i] = null;
                    saveinfoIpAddr[i] = null;	//2008.10
                    saveModelNo[i] = -1;		//2008.10
                    nPreDllRetCode[i] = MakeDllRetCode( DllErrClass.NORMAL , DllErrDetail.SUCCESS);
            }

            m_callbackUpDown = null;
            m_callbackUpDownloadState = null;
            f_1st_download = false ;
            return 0;
        }


        // タイマ駆動ファンクション
        protected void 	timer1_Tick2()
        {
            bool f_True = true ;

            int i,nRst;

            // While slots remain and the worker exists, each queued slot is polled. Otherwise the
            // run is torn down and the control goes back to idle.
            if( xrec_num != 0 && null != recUpDown)
            {
                for(i = 0 ; i < rec_ptr ; i++)
                {
                    nRst = recUpDown.CheckCommStatus( i );
                    // -2 from CheckCommStatus is the completion signal here. EndUpDownProc may
                    // decline completion while its post-upload getinfo retries are pending, and
                    // then the slot is checked again on later ticks.
                    if(xCommStatusSat[i] == false && nRst == -2)
                    {
                        xCommStatusSat[i] = EndUpDownProc(i);
                        if( xCommStatusSat[i] == f_True )
                        {
                            Debug.WriteLine( "callback->Invoke(xinfoIpAddr[n],xpropRecorder[n]);");

                            // Counts this slot as finished. The callbacks below run in a fixed
                            // order: the old kind first, then m_callbackUpDown, then the state
                            // delegate.
                            xrec_num --;
                            int err = RecUpDown.GetCommErrors(i);

                            if( null != xcallback ) {
                                Old_DownloadSaveCallBack( i , err ) ;
                            }

                            if( null != m_callbackUpDown && false == f_1st_download )
                            {
                                New_DownloadSaveCallBack(i,err);
                            }

                            if( null != m_callbackUpDownloadState && false == f_1st_download )
                            {
                                New2_DownloadSaveCallBack(i,err);
                            }
                        }
                        else
                        {
                            // When completion is declined, nRst takes the previous status, so
                            // xStatus does not record -2 yet.
                            nRst = xStatus[i];
                        }
                    }


                    if( null != m_callbackUpDownloadState ) {
                        bool f_skip = false ;
                        // During a real upload (not the preliminary download), slots of the three
                        // XML-based models get no EXECUTING callback; all other slots get one,
                        // once the worker reports that they started.
                        if(recUpDownMode != ModeDownload && false == f_1st_download ) {
                            switch( xnModelNo[i] ) {
                                case REC_300_MODEL:
                                case REC_300A_MODEL:
                                case REC_200_MODEL:
                                        f_skip = true ;
                                        break;
                            }
                        }
                        if(false == f_skip && xCommStatusExe[i] == false && recUpDown.CheckCommStatusExe(i) == f_True) {
                            xCommStatusExe[i] = f_True;
                            New2_StartCallBack(i);
                        }
                    }

                    xStatus[i]= nRst ;
                }
            }
            else
            {
                    if(null != recUpDown) {
                        // Stops and disposes the worker, disables Timer1 and sets its interval to
                        // 10 s for its next start, then clears the slots and recUpDownMode through
                        // InitialSARecControl.
                        recUpDown.Stop_UpDownLoadExe() ;
                        recUpDown.Dispose();
                    }
                    Timer1.Enabled = false ;
                    Timer1.Interval = 10000 ;	//10秒間
                    Timer1.Stop() ;				//TIMEOUTを更新
                    InitialSARecControl() ;
            }
        }

        // CommStatusの終了部分
        protected Boolean	EndUpDownProc(int n)
        {
            Boolean f_True = true ;
            StGetInfo getInfo ;
            int retVal ;

            switch( recUpDownMode )	{   //Download * Upload
            // Download: the worker fills DevInf. On success, a new PropRecorder is loaded from the
            // downloaded XML; on failure, the slot gets null, so callbacks receive no settings
            // object.
            case ModeDownload:		//// ***** DOWNLOAD *****
                    recUpDown.Set_devinf( n , ref DevInf[n] );
                    if( f_True == DeviceCtrl.IsSuccess(RecUpDown.CheckCommErrors(n)) ) {
                            xpropRecorder[n] = new PropRecorder( );
                            DownSavePropRecorder(n);
                    } else {
                            xpropRecorder[n] = null ;
                    }
                break ;
            case ModeUpload:		//// ***** UPLOAD *****
                getInfo = null ;
                // Single-device upload: the recorder is polled with getinfo until it answers. Each
                // tick first uses up the retryTimer wait, and a false return keeps the slot open.
                if( Up_Down_Dummy == xUpDnMode )
                {
                    if(retryTimer[n] > 0) {
                            retryTimer[n] --;
                            return false ;
                    }
                    // A single getinfo call with a 60-second timeout, using the slot's stored
                    // address and credentials.
                    retVal = DeviceCtrl.GetInfo( SystemAdmin.eSaDeviceKinds.eREC ,
                            xinfoIpAddr[n].IpAddr , xinfoIpAddr[n].HttpPortNo ,
                            xstrUserName[n] , xstrPassword[n] , 60000 , 0 , 0  ,
                            ref getInfo );

                    if( f_True != DeviceCtrl.IsSuccess( retVal ))
                    {
                        // After each failure, the next poll waits TIMER ticks. The retry cap is
                        // chosen by model, with every model other than ND400 and ND200 getting the
                        // ERR_ND300 count.
                        retryTimer[n] = (int) eRetryBoot.TIMER ;

                        int boot_cnt;
                        switch( xnModelNo[n] )
                        {
                            case REC_ND400_MODEL:
                                boot_cnt = (int) eRetryBoot.ERR_ND400;
                                break;
                            case REC_200_MODEL:
                                boot_cnt = (int) eRetryBoot.ERR_ND200;
                                break;
                            default:
                                boot_cnt = (int) eRetryBoot.ERR_ND300;
                                break;
                        }
                        if( retryCounter[n] < boot_cnt )
                        {
                            retryCounter[n]+=1 ;
                            SaRecStdAfx3.ssFileWrite( n , "■ アップロード後のリトライ " + Convert.ToString( retryCounter[n] ) + " 回目" ) ;
                            return false ;
                        }

                        // Out of retries: the error is stored under class 7002 with getinfo's
                        // detail, both in m_ether_rec and in a COMPLETED DevInf, and true ends the
                        // slot.
                        SaRecStdAfx3.m_ether_rec[n].error = MakeDllRetCode( 7002 , GetDllErrDetail( retVal ) );
                        DevInf[n] = new TargetDeviceInfo( SystemAdmin.eProgressDeviceStates.COMPLETED ,
                                                SaRecStdAfx3.m_ether_rec[n].error ,
                                                (int)DeviceType ,
                                                xnModelNo[n] ,
                                                xinfoIpAddr[n].IpAddr ,
                                                xinfoIpAddr[n].MacAddr);

                        SaRecStdAfx3.ssFileWrite( n , "■ アップロード後のリトライを諦めてエラーで終了" + Convert.ToString( SaRecStdAfx3.m_ether_rec[n].error , 16 ) ) ;
                        return true ;
                    }
                    SaRecStdAfx3.ssFileWrite( n , "■ アップロード後のgetinfo成功" ) ;
                }

                // ND400 takes its device info from the worker; in single-device mode the other
                // models take version and name from the getinfo reply.
                if( REC_ND400_MODEL == xnModelNo[n] ) {
                    recUpDown.Set_devinf( n , ref DevInf[n] );
                } else if( Up_Down_Dummy == xUpDnMode ) {
                    if( null == DevInf[n] ) {
                        DevInf[n] = new TargetDeviceInfo();
                    }
                    DevInf[n].MacAddr = ConvertMAC.ToByteArry( getInfo.mac );
                    DevInf[n].MacAddr = null;
                    DevInf[n].Version = getInfo.ver ;
                    DevInf[n].ModelName = getInfo.name ;
                }
                break;
            default:
                break;
            }
            return true ;
        }



        // InitialSARecControl
        protected void	InitialSARecControl()
        {
            int i ;
            // -1 marks the control as idle; timer1_Tick2 and the completion callbacks branch on
            // this value.
            recUpDownMode = - 1;		//重要 ★
            rec_ptr = 0;

            // Clears the queued request data and retry counters. The registered callbacks, the Exe
            // and Sat latches, and DevInf are left as they are.
            for( i = 0 ; i < REC_MAX ; i ++ ) {
                f_upload_err[i] = 0;
                xnModelNo[i] = -1;
                xinfoIpAddr[i] = null ;
                xstrUserName[i] = null ;
                xstrPassword[i] = null ;
                xpropRecorder[i] = null;
                xstrPath[i] = null;
                nPreDllRetCode[i] = MakeDllRetCode( DllErrClass.NORMAL , DllErrDetail.SUCCESS);
                retryTimer[i] = (int)eRetryBoot.TIMER_INI;
                retryCounter[i] = 0;
            }

            return  ;
        }
        //----------- Call Back メソッド -------------
        protected Boolean	IsModelRecorderHD300Series(SystemAdmin.ModelRecorder modelNo)
        {
            // True for the six listed ModelRecorder values and false for all others.
            Boolean result = false ;
            if(	SystemAdmin.ModelRecorder.NET4HD== modelNo ||
                    SystemAdmin.ModelRecorder.NET8HD==  modelNo ||
                    SystemAdmin.ModelRecorder.NET16HD==  modelNo ||
                    SystemAdmin.ModelRecorder.NET8N==  modelNo ||
                    SystemAdmin.ModelRecorder.DG8HD==  modelNo ||
                    SystemAdmin.ModelRecorder.NET16N== modelNo )
            {
                result = true ;
            }
            return result ;
        }
        protected Boolean	IsModelRecorderND300Series(SystemAdmin.ModelRecorder modelNo)
        {
            // True only for ND300 and ND300A.
            Boolean result = false ;
            if(	SystemAdmin.ModelRecorder.ND300==modelNo ||
                    SystemAdmin.ModelRecorder.ND300A==modelNo )
            {
                result = true ;
            }
            return result ;
        }
        private void DownSavePropRecorder(int n)
        {
            // For each XML-based model, the XML the worker downloaded for slot n is attached to
            // the new PropRecorder, GetAll builds its internal data, and a log copy is written
            // under DllLog. Slot 2 of a 300A becomes 2Rx_setup_data_300A.xml. The 300A copy passes
            // through Xml_sum_clr first; other models keep the empty object.
            switch( xnModelNo[n] )
            {
            case REC_300_MODEL:
                    xpropRecorder[n].ModelNo = DeviceCtrl.REC_300_MODEL ;
                    xpropRecorder[n].AH.SetupInf = recUpDown.downXmlData[n] ;
                    xpropRecorder[n].GetAll() ;	//内部のStdXMLを生成する。
                    // With PreserveWhitespace false, XmlDocument.Save writes the log file
                    // indented.
                    xpropRecorder[n].AH.SetupInf.PreserveWhitespace  = false;
                    xpropRecorder[n].AH.SetupInf.Save( SharedInstance.DataPath + "\\DllLog\\" + Convert.ToString(n) + "Rx_setup_data_300.xml"  ) ;
                break;
            case REC_300A_MODEL:
                    xpropRecorder[n].ModelNo = DeviceCtrl.REC_300A_MODEL ;
                    xpropRecorder[n].AH.SetupInf = recUpDown.downXmlData[n] ;
                    xpropRecorder[n].GetAll() ;	//内部のStdXMLを生成する。
                    XmlDocument setupInf = PropRecCom.Xml_sum_clr(xpropRecorder[n].AH.SetupInf);
                    setupInf.PreserveWhitespace  = false;
                    setupInf.Save( SharedInstance.DataPath + "\\DllLog\\" + Convert.ToString(n) + "Rx_setup_data_300A.xml"  ) ;
                break;
            case REC_200_MODEL:
                    xpropRecorder[n].ModelNo = DeviceCtrl.REC_200_MODEL ;
                    xpropRecorder[n].AH.SetupInf = recUpDown.downXmlData[n] ;
                    xpropRecorder[n].GetAll() ;	//内部のStdXMLを生成する。
                    xpropRecorder[n].AH.SetupInf.PreserveWhitespace  = false;
                    xpropRecorder[n].AH.SetupInf.Save( SharedInstance.DataPath + "\\DllLog\\" + Convert.ToString(n) + "Rx_setup_data_200.xml"  ) ;
                break;
            default:
                break;
            }
        }
        private void UpLoadPropRecorder(int n)
        {
            // The shared file name always uses REC_300_MODEL's number, whatever model the slot
            // holds.
            string tmpf =  Convert.ToString(DeviceCtrl.REC_300_MODEL) ;
            string	nn =  Convert.ToString(n);
            XmlDocument xmlData ;
            try
            {
                // Makes sure DllLog exists. If it cannot be created, a message box shows the error
                // and nothing is written.
                System.IO.Directory.CreateDirectory( SharedInstance.DataPath + "\\DllLog\\" ) ;
            }
            catch(Exception e)
            {
                MessageBox.Show( e.Message , "Error") ;
                return ;
            }
            // Per-slot file under CommonApplicationData, for example
            // 3setup_data<REC_300_MODEL>.xml for slot 3.
            string indexFile = System.Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData) +
                            "\\SysAdmin\\"
                    + nn
                    + "setup_data"
                    + tmpf
                    +".xml";

            switch( xnModelNo[n] )
            {
            case REC_300_MODEL:
                try
                {
                    // In single-device mode, SetAll runs first so that the object's values are
                    // written into its XML before it is saved.
                    if(Up_Down_Dummy == xUpDnMode)
                        xpropRecorder[n].SetAll() ;
                    xmlData = PropRecCom.Xml_sum_clr(xpropRecorder[n].AH.SetupInf) ;
                    // PreserveWhitespace true saves the cleaned document without adding
                    // indentation; the log copy below is saved indented.
                    xmlData.PreserveWhitespace = true ;
                    xmlData.Save(indexFile) ;

                    xpropRecorder[n].AH.SetupInf.PreserveWhitespace  = false;
                    xpropRecorder[n].AH.SetupInf.Save( SharedInstance.DataPath + "\\DllLog\\" + Convert.ToString(n) + "Tx_setup_data_300.xml"  ) ;
                }
                catch(Exception)
                {
                }
                break;
            case REC_300A_MODEL:
                try
                {
                    if(Up_Down_Dummy == xUpDnMode)
                        xpropRecorder[n].SetAll() ;
                    xmlData = PropRecCom.Xml_sum_clr(xpropRecorder[n].AH.SetupInf) ;
                    xmlData.PreserveWhitespace = true ;
                    xmlData.Save(indexFile) ;

                    xpropRecorder[n].AH.SetupInf.PreserveWhitespace  = false;
                    xpropRecorder[n].AH.SetupInf.Save( SharedInstance.DataPath + "\\DllLog\\" + Convert.ToString(n) + "Tx_setup_data_300A.xml"  ) ;
                }
                catch(Exception)
                {
                }
                break;
            case REC_200_MODEL:
                try
                {
                    if(Up_Down_Dummy == xUpDnMode)
                        xpropRecorder[n].SetAll() ;
                    xmlData = PropRecCom.Xml_sum_clr(xpropRecorder[n].AH.SetupInf) ;
                    xmlData.PreserveWhitespace = true ;
                    xmlData.Save(indexFile) ;

                    xpropRecorder[n].AH.SetupInf.PreserveWhitespace  = false;
                    xpropRecorder[n].AH.SetupInf.Save( SharedInstance.DataPath + "\\DllLog\\" + Convert.ToString(n) + "Tx_setup_data_200.xml"  ) ;
                }
                catch(Exception)
                {
                }
            break;
            default:
                break;
            }
        }

        // CallBackチェイン_８月不要分
        private void Old_DownloadSaveCallBack( int n , int err )
        {
            SaRecStdAfx3.ssFileWrite( n , "■ 旧パラメータ(xcallback)のコールバック ["+Convert.ToString(n)+"]"+"  ModelNo:" + Convert.ToString(xnModelNo[n])) ;
            // While tmp_rec_num is non-zero (preliminary downloads still counting), xrec_num is
            // set back to rec_ptr and the given err is passed on. Otherwise the error is read
            // again from RecUpDown.GetCommErrors.
            if (tmp_rec_num != 0)
            {
            xrec_num = rec_ptr;
            xcallback( err, xnModelNo[n] , xinfoIpAddr[n] , xpropRecorder[n] );
            }
            else
            {
                int nErr ;
                nErr = RecUpDown.GetCommErrors( n );

                xcallback( nErr, xnModelNo[n] , xinfoIpAddr[n] , xpropRecorder[n] );
            }
        }
        // CallBackチェイン_８月分
        private void New_DownloadSaveCallBack( int n , int err)
        {
            bool f_True=true ;
            DeviceFileFormat fileFormat = null ;

            SaRecStdAfx3.ssFileWrite( n , "■ 1月パラメータ通信終了(m_callbackUpDown)のコールバック ["+Convert.ToString(n)+"]"+"  ModelNo:" + Convert.ToString(xnModelNo[n])) ;
            // After a successful download of any model except ND400, the settings are written to
            // the save folder plus the file name the worker reports. A write failure turns err
            // into DOWNLOAD_REST_SETTING FAILED before the callback. Folder Save with file a.xml
            // gives Save\\a.xml.
            if(recUpDownMode == ModeDownload) {
                if(f_True == DeviceCtrl.IsSuccess(err) && REC_ND400_MODEL != xnModelNo[n] )
                {
                    // The path is extended in place, so xstrPath[n] then holds the full file path
                    // instead of the folder.
                    xstrPath[n] = xstrPath[n] +"\\"+ recUpDown.GetInfoFileName( n );
                    SaRecStdAfx3.ssFileWrite( n , "■ Save to ["+ xstrPath[n] +"]"    ) ;

                    fileFormat = new DeviceFileFormat( );

                    try
                    {
                    if (0 == fileFormat.ConvertRecSetupFile(xpropRecorder[n], xstrPath[n]))
                    {
                    }
                        else {
                            err = MakeDllRetCode(DllErrClass.DOWNLOAD_REST_SETTING , DllErrDetail.FAILED);
                        }
                    }
                    finally
                    {
                        fileFormat.Dispose();
                    }
                }
                m_callbackUpDown( err , xnModelNo[n] , xinfoIpAddr[n] );
            } else {
                // Uploads pass the completion code on unchanged.
                m_callbackUpDown( err , xnModelNo[n] , xinfoIpAddr[n] );
            }
        }

        // CallBackチェイン_１０月分
        private void New2_StartCallBack(int n)
        {
            int err ;
            string closeBracket ;
            TargetDeviceInfo tdi = null ;

            // Only slots whose m_ether_rec entry has rec_inf set get an EXECUTING report.
            // SetDevinfCallBack fills in slot details before the delegate is called.
            if( -1 != SaRecStdAfx3.m_ether_rec[n].rec_inf)
            {
                err = MakeDllRetCode( DllErrClass.NORMAL , DllErrDetail.SUCCESS );
                tdi = new TargetDeviceInfo( SystemAdmin.eProgressDeviceStates.EXECUTING ,
                    err ,
                    (int)DeviceType ,
                    xnModelNo[n] ,
                    xinfoIpAddr[n].IpAddr ,
                    xinfoIpAddr[n].MacAddr  );
                SetDevinfCallBack( n , ref tdi ) ;
                m_callbackUpDownloadState( tdi );
                closeBracket = "]";
                SaRecStdAfx3.ssFileWrite( n , "■ Rec Callback(Oct)Start "+"["+
                                SaCamStdafx2.convertADDRtoString((uint)xinfoIpAddr[n].IpAddr)+ closeBracket +
                                " Model["+n+"]=["+ xnModelNo[n] + closeBracket +
                                " Class=[" + GetDllErrClass( err ) + "]" +
                                " Detail=[" + GetDllErrDetail( err ) + "]" ) ;
            }
        }

        // CallBackチェイン_１０月分
        private void New2_DownloadSaveCallBack(int n , int err )
        {
            bool f_True=true ;
            DeviceFileFormat fileFormat = null ;
            string closeBracket;
            TargetDeviceInfo tdi;

            tdi = null ;

            SaRecStdAfx3.ssFileWrite( n , "■ 10月パラメータ通信終了(m_callbackUpDownloadState)のコールバック ["+Convert.ToString(n)+"]"+"  ModelNo:" + Convert.ToString(xnModelNo[n])) ;
            // Same file-saving rule as New_DownloadSaveCallBack. Both branches then send a
            // COMPLETED TargetDeviceInfo that carries the final err.
            if(recUpDownMode == ModeDownload) {
                if(f_True == DeviceCtrl.IsSuccess(err) && REC_ND400_MODEL!= xnModelNo[n] )
                {
                    xstrPath[n] = xstrPath[n] +"\\"+ recUpDown.GetInfoFileName( n );
                    SaRecStdAfx3.ssFileWrite( n , "■ Save to ["+ xstrPath[n] +"]"    ) ;

                    fileFormat = new DeviceFileFormat( );

                    try
                    {
                    if (0 == fileFormat.ConvertRecSetupFile(xpropRecorder[n], xstrPath[n]))
                    {
                    }
                        else {
                            err = MakeDllRetCode(DllErrClass.DOWNLOAD_REST_SETTING , DllErrDetail.FAILED);
                        }
                    }
                    finally
                    {
                        fileFormat.Dispose();
                    }
                }
                tdi = new TargetDeviceInfo( SystemAdmin.eProgressDeviceStates.COMPLETED ,
                    err ,
                    (int)DeviceType ,
                    xnModelNo[n] ,
                    xinfoIpAddr[n].IpAddr ,
                    xinfoIpAddr[n].MacAddr  );
                SetDevinfCallBack(n, ref tdi );
                m_callbackUpDownloadState( tdi );
            } else {
                tdi = new TargetDeviceInfo( SystemAdmin.eProgressDeviceStates.COMPLETED ,
                    err ,
                    (int)DeviceType ,
                    xnModelNo[n] ,
                    xinfoIpAddr[n].IpAddr ,
                    xinfoIpAddr[n].MacAddr  );
                SetDevinfCallBack(n, ref tdi );
                m_callbackUpDownloadState( tdi );
            }
            closeBracket = "]";
            SaRecStdAfx3.ssFileWrite( n , "■ Rec Callback(Oct)End "+"["+
                            SaRecStdAfx3.convertADDRtoString((uint)xinfoIpAddr[n].IpAddr)+ closeBracket +
                            " Model["+n+"]=["+ xnModelNo[n] + closeBracket +
                            " Class=[" + GetDllErrClass( err ) + "]" +
                            " Detail=[" + GetDllErrDetail( err ) + "]" ) ;
            // Clearing rec_inf makes New2_StartCallBack ignore this index until the entry is set
            // again.
            SaRecStdAfx3.m_ether_rec[n].check = false;
            SaRecStdAfx3.m_ether_rec[n].rec_inf = -1;
        }

        // CallBackチェイン_１０月分
        private void ErrorUploadEndCallBak(int n , int error)
        {
            int nUp_err;
            TargetDeviceInfo tdi_upload_err = null ;
            // Wraps the detail in UPLOAD_REST_SETTING, reports to each callback style that is
            // registered, logs, and clears the slot's m_ether_rec flags.
            nUp_err = MakeDllRetCode(DllErrClass.UPLOAD_REST_SETTING , error);

            if( null != m_callbackUpDown )	{
                m_callbackUpDown( nUp_err , xnModelNo[n] , xinfoIpAddr[n]);
            }

            if( null != m_callbackUpDownloadState )
            {
                tdi_upload_err= new TargetDeviceInfo( SystemAdmin.eProgressDeviceStates.COMPLETED ,
                nUp_err ,
                (int)DeviceType ,
                xnModelNo[n] ,
                xinfoIpAddr[n].IpAddr ,
                xinfoIpAddr[n].MacAddr  );
                SetDevinfCallBack(n, ref tdi_upload_err );
                m_callbackUpDownloadState( tdi_upload_err );
            }

            string closeBracket = "]";
            SaRecStdAfx3.ssFileWrite( n , "■ レコーダ通信異常終了時のコールバック関数の呼出 ③ " + "["+
                            SaRecStdAfx3.convertADDRtoString((uint)xinfoIpAddr[n].IpAddr)+ closeBracket +
                            " Model["+n+"]=["+ xnModelNo[n] + closeBracket +
                            " Class=[" + GetDllErrClass( nUp_err ) + "]" +
                            " Detail=[" + GetDllErrDetail( nUp_err ) + "]" ) ;

            SaRecStdAfx3.m_ether_rec[n].check = false;
            SaRecStdAfx3.m_ether_rec[n].rec_inf = -1;
        }

        private void ErrorUploadEndCallBak(int n)
        {
            // Uses 5001 as the default detail.
            ErrorUploadEndCallBak(n, 5001);
        }

        private void ErrorDownloadEndCallBak(int n, int error)
        {

            int nDown_err;
            TargetDeviceInfo tdi_upload_err = null ;

            // Download counterpart of ErrorUploadEndCallBak, using the DOWNLOAD_REST_SETTING
            // class.
            nDown_err = MakeDllRetCode(DllErrClass.DOWNLOAD_REST_SETTING , error );

            if( null != m_callbackUpDown ) {
                    m_callbackUpDown( nDown_err , xnModelNo[n] , xinfoIpAddr[n] );
            }

            if( null != m_callbackUpDownloadState ) {
                tdi_upload_err= new TargetDeviceInfo( SystemAdmin.eProgressDeviceStates.COMPLETED ,
                nDown_err ,
                (int)DeviceType ,
                xnModelNo[n] ,
                xinfoIpAddr[n].IpAddr ,
                xinfoIpAddr[n].MacAddr  );
                SetDevinfCallBack(n, ref tdi_upload_err );
                m_callbackUpDownloadState( tdi_upload_err );
            }

            string closeBracket = "]";
            SaRecStdAfx3.ssFileWrite( n , "■ レコーダ通信異常終了時のコールバック関数の呼出 ⑤ " + "["+
                        SaRecStdAfx3.convertADDRtoString((uint)xinfoIpAddr[n].IpAddr)+ closeBracket +
                        " Model["+n+"]=["+ xnModelNo[n] + closeBracket +
                        " Class=[" + GetDllErrClass( nDown_err ) + "]" +
                        " Detail=[" + GetDllErrDetail( nDown_err ) + "]" ) ;

            SaRecStdAfx3.m_ether_rec[n].check = false;
            SaRecStdAfx3.m_ether_rec[n].rec_inf = -1;
        }
        private void ErrorDownloadEndCallBak(int n)
        {
            // Uses 5001 as the default detail.
            ErrorDownloadEndCallBak(n, 5001);
        }
        /// <summary>
        /// 2012 総当りでレコーダにアクセス。取得してからアップロードをかける。
        /// </summary>
        /// <param name="callbackDownload"></param>
        /// <returns></returns>
        private int StartUploadRecorderAllProperty(  CallBackRec callbackDownload )
        {
            bool f_True= true ;

            int i , retVal ,wait_second;
            System.Timers.Timer timer;

            // Clears the shared device tables so that reports from an earlier run are not mixed
            // into this one.
            this.clear_ether_rec(1) ;

            // Counts the XML-based slots and temporarily blanks all the others, so the preliminary
            // download reaches only recorders whose settings get merged.
            tmp_rec_num =  StartUploadRecorderAllPropertyDownLoadSta() ;
            // If there are no XML-based slots, the blanked slots are restored and the upload
            // starts directly.
            if(0 == tmp_rec_num) 
            {
                f_1st_download = false ;
                this.StartUploadRecorderAllPropertyDownLoadEnd() ;
                xUpDnMode = Up_Down_No_Dummy ;
                xntpMode = NTP_Off ;
                return StartUploadRecorderPropertyExe(  callbackDownload ) ;
            }
            else 
            {
                //２回目のパラメータを確保しておくためのbackup
                for( i = 0 ; i < rec_ptr ; ++i) 
                {
                    // For each XML-based slot, a copy of the caller's settings goes to
                    // tmp_xpropRecorder, the slot gets an empty object to receive the download,
                    // and the state 0x04000000 marks it as waiting. Blanked slots have a null
                    // address and are skipped.
                    if( null != xinfoIpAddr[i] ) 
                    {
                        tmp_xinfoIpAddr[i] = xinfoIpAddr[i] ;
                        tmp_xpropRecorder[i] = new PropRecorder(xpropRecorder[i]) ;
                        xpropRecorder[i] = new PropRecorder( ) ;
                        if( Up_Down_No_Dummy == xUpDnMode)
                        {
                            PropRecCom.get_XMLFileVersion( tmp_xpropRecorder[i].AH.SetupInf ) ;

                            SaRecStdAfx3.m_ether_rec[i].version = null ;
                        }
                        f_upload_err[i] = 0x04000000 ;	//Retry用初期化対応(xml回収待ち)
                    }
                }

                // Allows up to 60 one-second polls per preliminary recorder: three recorders give
                // 180 seconds before the timeout.
                wait_second = tmp_rec_num * 60 ;

                f_1st_download = true ;
                // callbackDownload_1st receives each downloaded settings object and moves its slot
                // to 0x02000000, which the loop below waits for.
                CallBackRec callback1st = new CallBackRec(callbackDownload_1st);
                xUpDnMode = Up_Down_No_Dummy ;
                StartDownloadRecorderPropertyExe(  callback1st ) ;

                for( i = 0 ; i < wait_second ; ++ i) 
                {
                    int j;
                    for( j = 0 ; j < rec_ptr ; ++ j) 
                    {
                        // A delivered slot is handled once. On failure, the caller's settings come
                        // back and the error is reported to both callback styles; on success, the
                        // state is cleared and the merged settings go back into the slot. Either
                        // way one fewer slot is pending.
                        if( 0x02000000 == f_upload_err[j] ) 
                        {
                            recUpDown.Set_devinf( j , ref DevInf[j] );
                            int  ndev_err = RecUpDown.GetCommErrors(j);
                            if( f_True != DeviceCtrl.IsSuccess(ndev_err) ) 
                            {
                                f_upload_err[j] = 0x08000000 ;
                                //2008.10 setのタイミング修正
                                xinfoIpAddr[j]  = tmp_xinfoIpAddr[j] ;
                                xpropRecorder[j]= tmp_xpropRecorder[j] ;

                                string closeBracket = "]";
                                SaRecStdAfx3.ssFileWrite(j, "■ レコーダ通信異常終了時のコールバック関数の呼出(アップロードの最初のxml取得でエラーの時) "+"["+
                                        SaRecStdAfx3.convertADDRtoString((uint)xinfoIpAddr[j].IpAddr)+ closeBracket +
                                        " Model["+j+"]=["+ xnModelNo[j] + closeBracket +
                                        " Class=[" + GetDllErrClass( ndev_err ) + "]" +
                                        " Detail=[" + GetDllErrDetail( ndev_err ) + "]" ) ;

                                if( null != m_callbackUpDown )
                                {
                                    m_callbackUpDown( ndev_err , xnModelNo[j] , xinfoIpAddr[j] );
                                }

                                if( null != m_callbackUpDownloadState ) {
                                    TargetDeviceInfo tdi_upload_pre_err = new TargetDeviceInfo( SystemAdmin.eProgressDeviceStates.COMPLETED ,
                                        ndev_err ,
                                        (int)DeviceType ,
                                        xnModelNo[j] ,
                                        xinfoIpAddr[j].IpAddr ,
                                        xinfoIpAddr[j].MacAddr  );
                                    SetDevinfCallBack(j, ref tdi_upload_pre_err );
                                    m_callbackUpDownloadState( tdi_upload_pre_err );
                                }
                            }
                            else	//Retry用初期化対応(xml回収待ち)
                            {
                                f_upload_err[j] = 0 ;
                                xinfoIpAddr[j] = tmp_xinfoIpAddr[j];
                                xpropRecorder[j] = tmp_xpropRecorder[j];
                            }
                            tmp_rec_num -- ;
                        }

                        // Once every XML-based slot has been handled, Timer1 is stopped, the
                        // blanked slots are restored, and the real upload starts with NTP off.
                        if(tmp_rec_num == 0)
                        {
                            //2008.10 setのタイミング修正
                            timer = Timer1;
                            if(null != timer) {
                                timer.Enabled = false;		//2008.10 再ボタンでダウンコケルから
                                Timer1.Stop();			//オールダウンロードが終了したらいきなり終了するようにしないと再ボタンから発動する。
                            }
                            this.StartUploadRecorderAllPropertyDownLoadEnd() ;

                            xUpDnMode = Up_Down_No_Dummy ;
                            xntpMode = NTP_Off ;
                            retVal = StartUploadRecorderPropertyExe(  callbackDownload ) ;
                            // The flag is cleared only after the upload call returns.
                            f_1st_download = false ;
                            return retVal ;	// 復帰
                        }
                    }
                    // Blocks the calling thread between polls, for up to wait_second seconds in
                    // total.
                    System.Threading.Thread.Sleep(1000) ;
                }

                // タイムアウト
                f_1st_download = false ;
                // On timeout the upload is not started, and UPLOAD_REST_SETTING TIME_OUT is
                // returned.
                SaRecStdAfx3.ssFileWrite("★★★ アップロード時の最初のダウンロードのタイムアウトエラー ★★★"  ) ;
                return MakeDllRetCode( DllErrClass.UPLOAD_REST_SETTING , DllErrDetail.TIME_OUT)  ;
            }
        }
        private int StartUploadRecorderAllPropertyDownLoadSta()
        {
            int i , nMode ;
            int cnt = 0 ;

            for( i = 0 ; i < rec_ptr ; ++i) 
            {
                // Every slot is saved before any is changed, so
                // StartUploadRecorderAllPropertyDownLoadEnd can restore it.
                saveModelNo[i] =  xnModelNo[i] ;
                saveinfoIpAddr[i] = xinfoIpAddr[i] ;

                nMode = xnModelNo[i] ;
                switch(nMode) 
                {
                    case REC_300_MODEL:
                    case REC_300A_MODEL:
                    case REC_200_MODEL:
                        cnt ++ ;
                        break;
                    default:
                        // -1 and a null address mark a blanked slot; the preliminary download
                        // skips it, and DownLoadEnd recognises it by the -1.
                        xnModelNo[i] = -1 ;
                        xinfoIpAddr[i] = null ;
                        break;
                }
            }

            return cnt ;
        }

        private void StartUploadRecorderAllPropertyDownLoadEnd()
        {
            int i ;
            for( i = 0 ; i < rec_ptr ; ++i) 
            {
                // Restores only slots marked -1 from their snapshot.
                if( -1 == xnModelNo[i]) 
                {
                    xnModelNo[i] = saveModelNo[i];
                    xinfoIpAddr[i] = saveinfoIpAddr[i];
                }
            }
        }


        /// <summary>
        /// Passes doc2 and then doc1 to PropRecCom.TAG_set for each of five nwbase port paths:
        /// HTTP, FTP, camera, PC and maintenance. The first two IP entries of propRecorder1 are
        /// logged before and after, those of propRecorder2 once, and camera 0's title at the end.
        /// </summary>
        private static void upload_net_inf_copy( ref PropRecorder propRecorder1, PropRecorder propRecorder2)	// doc1 <- doc2
        {
            InfoIpAddr ipaddr=null ;
            XmlDocument doc1 , doc2;

            doc1 = propRecorder1.AH.SetupInf ;
// 変更前ログ ****************
            ipaddr = new InfoIpAddr();
            // One InfoIpAddr object is reused for every GetInfoIpAddr read.
            propRecorder1.AH.GetInfoIpAddr( ref ipaddr , 0);
            SaRecStdAfx3.ssFileWrite("□変更前 xxInfoIpAddr[0]->IpAddr="+ SaRecStdAfx3.convertADDRtoString((uint)ipaddr.IpAddr) ) ;
            propRecorder1.AH.GetInfoIpAddr( ref ipaddr , 1 );
            SaRecStdAfx3.ssFileWrite("□変更前 xxInfoIpAddr[1]->IpAddr="+ SaRecStdAfx3.convertADDRtoString((uint)ipaddr.IpAddr) ) ;
// ********** 変更前ログ
            doc2 = propRecorder2.AH.SetupInf ;
// ダウンロード後ログ ****************
            propRecorder2.AH.GetInfoIpAddr( ref ipaddr , 0);
            SaRecStdAfx3.ssFileWrite("□ダウンロードした xxInfoIpAddr[0]->IpAddr="+ SaRecStdAfx3.convertADDRtoString((uint)ipaddr.IpAddr) ) ;

            propRecorder2.AH.GetInfoIpAddr( ref ipaddr , 1 );
            SaRecStdAfx3.ssFileWrite("□ダウンロードした xxInfoIpAddr[1]->IpAddr="+ SaRecStdAfx3.convertADDRtoString((uint)ipaddr.IpAddr) ) ;
// ********** ダウンロード後ログ
            PropRecCom.ND_DEBUG_ON (doc2);
            PropRecCom.TAG_set("<xml_data><setupdata><communicate><nwbase><httpport>" , doc2 ,doc1);
            PropRecCom.TAG_set("<xml_data><setupdata><communicate><nwbase><ftpport>" , doc2 , doc1);
            PropRecCom.TAG_set("<xml_data><setupdata><communicate><nwbase><cameraport>" , doc2 , doc1);
            PropRecCom.TAG_set("<xml_data><setupdata><communicate><nwbase><pcport>" , doc2 , doc1);
            PropRecCom.TAG_set("<xml_data><setupdata><communicate><nwbase><mainteport>" , doc2 ,doc1);	//メンテポート対応 06.10.10
            PropRecCom.ND_DEBUG_OF (doc1);
// 変更後ログ ************
            propRecorder1.AH.GetInfoIpAddr( ref ipaddr , 0 );
            SaRecStdAfx3.ssFileWrite("□変更後 xxInfoIpAddr[0]->IpAddr="+ SaRecStdAfx3.convertADDRtoString((uint)ipaddr.IpAddr) ) ;
            propRecorder1.AH.GetInfoIpAddr( ref ipaddr , 1 );
            SaRecStdAfx3.ssFileWrite("□変更後 xxInfoIpAddr[1]->IpAddr="+ SaRecStdAfx3.convertADDRtoString((uint)ipaddr.IpAddr) ) ;
// ********** 変更後ログ

// 追記ログ **************
            RegistCameraInfo rci = new RegistCameraInfo();
            propRecorder1.AH.GetRegistCameraInfo( ref rci, 0);
            SaRecStdAfx3.ssFileWrite("□変更後 RegistCamera[0]->Title=" + rci.Title);
        }

        /// <summary>
        /// Walks propRecorder1's setup XML up to nine levels deep. For each leaf it passes doc2,
        /// the tag path and the value to Xml_set_Element_net_pass: the text for text nodes, an
        /// empty string for empty elements. For example,
        /// &lt;a&gt;&lt;b&gt;5&lt;/b&gt;&lt;c/&gt;&lt;/a&gt; yields the path &lt;a&gt;&lt;b&gt;
        /// with 5 and the path &lt;a&gt;&lt;c&gt; with an empty value.
        /// </summary>
        private static void upload_inf_copy( PropRecorder  propRecorder1, ref PropRecorder propRecorder2)	// doc1 -> doc2
        {
            XmlDocument doc1 , doc2;
            XmlNode n1 , n2 , n3 , n4 , n5 , n6 ,n7 , n8 , n9;
            string strTarget ;
            doc1 = null ;
            doc2 = null ;

            // If reading either document throws, the error is logged and the method returns before
            // anything is written.
            try
            {
                doc1 = propRecorder1.AH.SetupInf ;
            }
            catch(Exception e)
            {
                SaRecStdAfx3.ssFileWrite("upload_inf_copy() get doc1 Error -->"+e.Message) ;
                return ;
            }

            try
            {
                doc2 = propRecorder2.AH.SetupInf ;
            }
            catch(Exception e)
            { 
                SaRecStdAfx3.ssFileWrite("upload_inf_copy() get doc2 Error -->"+e.Message) ;
                return ;
            }

//=====================================================
            n1 = doc1.FirstChild; 
            if( null != n1 ) {
                do {
                    strTarget = "";
                    // The path grows by one <name> per element level; non-element nodes keep their
                    // parent's path.
                    if( XmlNodeType.Element == n1.NodeType ) {
                        strTarget = strTarget + "<" + n1.Name + ">";
                        if( null == n1.FirstChild ) {
                            PropRecCom.Xml_set_Element_net_pass( doc2 , strTarget , "" );
                        }
                    }
                    if( null != n1.FirstChild ) {
                        n2 = n1.FirstChild ;
                        if( null != n2 ) {
                            do {
                                string strTargetx = strTarget ;
                                if( XmlNodeType.Element == n2.NodeType ) {
                                    strTargetx = strTarget + "<" + n2.Name + ">";
                                    if( null == n2.FirstChild ) {
                                        PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetx , "" );
                                    }
                                }
                                if( null != n2.FirstChild ) {
                                    n3 = n2.FirstChild ;
                                    if( null != n3 ) {
                                        do {
                                            string strTargetxx = strTargetx ;
                                            if( XmlNodeType.Element == n3.NodeType ) {
                                                strTargetxx = strTargetx + "<" + n3.Name + ">";
                                                if( null == n3.FirstChild ) {
                                                    PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxx , "" );
                                                }
                                            }
                                            if( null != n3.FirstChild ) {
                                                n4 = n3.FirstChild ;
                                                if( null != n4 ) {
                                                    do {
                                                        string strTargetxxx = strTargetxx ;
                                                        if( XmlNodeType.Element == n4.NodeType ) {
                                                            strTargetxxx = strTargetxx + "<" + n4.Name + ">";
                                                            if( null == n4.FirstChild ) {
                                                                PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxxx , "" );
                                                            }
                                                        }
                                                        if( null != n4.FirstChild ) {
                                                            n5 = n4.FirstChild ;
                                                            if( null != n5 ) {
                                                                do {
                                                                    string strTargetxxxx = strTargetxxx ;
                                                                    if( XmlNodeType.Element == n5.NodeType ) {
                                                                        strTargetxxxx = strTargetxxx + "<" + n5.Name + ">";
                                                                        if( null == n5.FirstChild ) {
                                                                            PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxxxx , "" );
                                                                        }
                                                                    }
                                                                    if( null != n5.FirstChild ) {
                                                                        n6 = n5.FirstChild ;
                                                                        if( null != n6 ) {
                                                                            do {
                                                                                string strTargetxxxxx = strTargetxxxx ;
                                                                                if( XmlNodeType.Element == n6.NodeType ) {
                                                                                    strTargetxxxxx = strTargetxxxx + "<" + n6.Name + ">";
                                                                                    if( null == n6.FirstChild ) {
                                                                                        PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxxxxx , "" );
                                                                                    }
                                                                                }
                                                                                if( null != n6.FirstChild ) {
                                                                                    n7 = n6.FirstChild ;
                                                                                    if( null != n7 ) {
                                                                                        do {
                                                                                            string strTargetxxxxxx = strTargetxxxxx ;
                                                                                            if( XmlNodeType.Element == n7.NodeType ) {
                                                                                                strTargetxxxxxx = strTargetxxxxx + "<" + n7.Name + ">";
                                                                                                if( null == n7.FirstChild ) {
                                                                                                    PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxxxxxx , "" );
                                                                                                }
                                                                                            }
                                                                                            if( null != n7.FirstChild ) {
                                                                                                n8 = n7.FirstChild ;
                                                                                                if( null != n8 ) {
                                                                                                    do {
                                                                                                        string strTargetxxxxxxx = strTargetxxxxxx ;
                                                                                                        if( XmlNodeType.Element == n8.NodeType ) {
                                                                                                            strTargetxxxxxxx = strTargetxxxxxx + "<" + n8.Name + ">";
                                                                                                            if( null == n8.FirstChild ) {
                                                                                                                PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxxxxxxx , "" );
                                                                                                            }
                                                                                                        }
                                                                                                        if( null != n8.FirstChild ) {
                                                                                                            n9 = n8.FirstChild ;
                                                                                                            if( null != n9 ) {
                                                                                                                do {
                                                                                                                    string strTargetxxxxxxxx = strTargetxxxxxxx ;
                                                                                                                    if( XmlNodeType.Element == n9.NodeType ) {
                                                                                                                        strTargetxxxxxxxx = strTargetxxxxxxx + "<" + n9.Name + ">";
                                                                                                                        if( null == n9.FirstChild ) {
                                                                                                                            PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxxxxxxxx , "" );
                                                                                                                        }
                                                                                                                    }
                                                                                                                    // At the ninth level only text nodes and empty
                                                                                                                    // elements are passed on; children below that level
                                                                                                                    // are not visited.
                                                                                                                    if( XmlNodeType.Text == n9.NodeType ) {
                                                                                                                        string text = n9.InnerText ;
                                                                                                                        PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxxxxxxxx , text );
                                                                                                                    }
                                                                                                                    n9 = n9.NextSibling;
                                                                                                                } while( null != n9 );
                                                                                                            }
                                                                                                        }
                                                                                                        if( XmlNodeType.Text == n8.NodeType ) {
                                                                                                            string text = n8.InnerText ;
                                                                                                            PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxxxxxxx , text );
                                                                                                        }
                                                                                                        n8 = n8.NextSibling;
                                                                                                    } while( null != n8 );
                                                                                                }
                                                                                            }
                                                                                            if( XmlNodeType.Text == n7.NodeType ) {
                                                                                                string text = n7.InnerText ;
                                                                                                PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxxxxxx , text );
                                                                                            }
                                                                                            n7 = n7.NextSibling;
                                                                                        } while( null != n7 );
                                                                                    }
                                                                                }
                                                                                if( XmlNodeType.Text == n6.NodeType ) {
                                                                                    string text = n6.InnerText ;
                                                                                    PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxxxxx , text );
                                                                                }
                                                                                n6 = n6.NextSibling;
                                                                            } while( null != n6 );
                                                                        }
                                                                    }
                                                                    if( XmlNodeType.Text == n5.NodeType ) {
                                                                        string text = n5.InnerText ;
                                                                        PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxxxx , text );
                                                                    }
                                                                    n5 = n5.NextSibling;
                                                                } while( null != n5 );
                                                            }
                                                        }
                                                        if( XmlNodeType.Text == n4.NodeType ) {
                                                            string text = n4.InnerText ;
                                                            PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxxx , text );
                                                        }
                                                        n4 = n4.NextSibling;
                                                    } while( null != n4 );
                                                }
                                            }
                                            if( XmlNodeType.Text == n3.NodeType ) {
                                                string text = n3.InnerText ;
                                                PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetxx , text );
                                            }
                                            n3 = n3.NextSibling;
                                        } while( null != n3 );
                                    }
                                }
                                if( XmlNodeType.Text == n2.NodeType ) {
                                    string text = n2.InnerText ;
                                    PropRecCom.Xml_set_Element_net_pass( doc2 , strTargetx , text );
                                }
                                n2 = n2.NextSibling;
                            } while( null != n2 );
                        }
                    }
                    // A text node at the top level is passed with the empty path.
                    if( XmlNodeType.Text == n1.NodeType ) {
                        string text = n1.InnerText ;
                        PropRecCom.Xml_set_Element_net_pass( doc2 , strTarget , text );
                    }
                    n1 = n1.NextSibling;
                } while( null != n1 );
            }
        }

        static void checkNodeZ(XmlNode xNode)
        {
        
        }

        /// <summary>
        /// Static CallBackRec target for the preliminary download. It compares the reported IPv4
        /// value with every REC_MAX slot, lays the caller's saved settings over the downloaded
        /// object with upload_inf_copy, stores the result, and moves a waiting slot to 0x02000000.
        /// A null propRecorder skips the merge but still moves the state.
        /// </summary>
        private static void  callbackDownload_1st(int nRet ,int nModelNo , InfoIpAddr infoIpAddr , PropRecorder propRecorder)  {
            //　★旧コールバック★
            int   i ;

            for( i=0  ;  i<REC_MAX ;  i++ ) {
                if( tmp_xinfoIpAddr[i] != null && infoIpAddr.IpAddr ==  tmp_xinfoIpAddr[i].IpAddr ) 
                {
                    if( propRecorder != null) 
                    {
                                upload_inf_copy( tmp_xpropRecorder[i] , ref propRecorder );
                                tmp_xpropRecorder[i]=propRecorder ;
                    }

                    if( f_upload_err[i] == 0x04000000 ) 
                    {
                        f_upload_err[i] = 0x02000000;
                    }
                }
            }
        }
#endregion

#region　迷い込んだメソッド
        /// <summary>
        /// Reads the whole file and sets fileType to 1 when it begins with FILETYPE_ND4V, and to 0
        /// otherwise. It returns false for an empty path or any read error, and true in every other
        /// case. A file shorter than the signature gives 0.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool GetFirmwareFileType(String filePath, ref int fileType)
        {
            bool result = true;
            byte[] fileData = null;
            FileStream fstrm = null ;

            fileType = 0;

            if (true == string.IsNullOrEmpty(filePath)) 
            {
                return false;
            }

            try
            {
                fstrm = new FileStream( filePath, FileMode.Open, FileAccess.Read);
                fileData = new byte[fstrm.Length];
                fstrm.Read( fileData, 0, fileData.Length);
            } 
            catch(Exception)
            {
                result = false;
                return result;
            }
            finally
            {
                if( null != fstrm )
                {
                    // The stream is closed in finally, so it is released even when reading throws.
                    fstrm.Close();
                }
            }

            fileType = (this.ByteArrayCompare( fileData, FILETYPE_ND4V, FILETYPE_ND4V.Length) == true ? 1 : 0 );

            return( true);
        }

        /// <summary>
        /// True only when both arrays are non-null, both hold at least length bytes, and their
        /// first length bytes are equal. A length of 0 compares nothing and returns true for two
        /// non-null arrays.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool ByteArrayCompare( byte[] data1, byte[] data2, int length)
        {
            if( (null != data1) && (null != data2) && (0 <= length))
            {
                if( (data1.Length >= length) && (data2.Length >= length))
                {
                    for( int i=0; i<length; i++)
                    {
                        if( data1[i] != data2[i])
                        {
                            return( false);
                        }
                    }

                    return( true);
                }

                return( false);
            }

            return( false);
        }

        private void ev()
        {
        }
#endregion

        // ログイン用文字列暗号化
        protected string LoginEncryption( string sKey , string sString )
        {
            // Both inputs are required; null throws ArgumentNullException before any encoding
            // starts.
            if( null == sKey ) {
                throw new System.ArgumentNullException( "sKey" );
            }
            if( null == sString ) {
                throw new System.ArgumentNullException( "sString" );
            }

            // Always produces 32 bytes, so the result is 64 lowercase hex characters whatever the
            // input length.
            byte[] encData = new byte[32] ;
            byte[] srcData = new byte[32] ;
            byte[] work ;
            byte   encByte ;
            byte   keyByte ;
            StringBuilder sb ;
            int i , j ;

            // Encoding.ASCII turns characters outside ASCII into '?'. The input must encode to 32
            // bytes or fewer, or Array.Copy throws; shorter input is padded with zero bytes.
            work = Encoding.ASCII.GetBytes( sString ) ;
            sb = new StringBuilder() ;
            Array.Copy( work , srcData , work.Length ) ;

            for( i = 0 ; i < 32 ; i++ ) {
                encByte = srcData[i] ;
                if( 0 != i ) {
                    // Each byte after the first is XORed with the previous encoded byte, so every
                    // output byte depends on all the bytes before it.
                    encByte = (byte)( encData[i - 1] ^ encByte ) ;
                }
                for( j = 0 ; j < sKey.Length ; j++ ) {
                    work = Encoding.ASCII.GetBytes( sKey.Substring( j , 1 ) ) ;
                    keyByte = work[0] ;
                    // Each key character k in turn maps the byte b to (k XOR b) - k modulo 256.
                    // With key A (65) and first byte a (97): 65 XOR 97 = 32, 32 - 65 = -33, which
                    // wraps to 223, hex df.
                    encByte = (byte)( ( keyByte ^ encByte ) - keyByte ) ;
                }
                encData[i] = encByte ;
                // x2 writes each byte as exactly two lowercase hex digits.
                sb.Append( String.Format( "{0:x2}" , encData[i] ) ) ;
            }
            return sb.ToString() ;
        }

        // hdrinfo.cgi からレコーダ情報とカメラ登録情報を取得
        protected int AnalyzeRecorderHdrInfoCGI( InfoIpAddr InfoIpAddr , RecorderStructure RecSt )
        {
            bool f_True = true ;
            int nHttpState = 0 ;
            int nRet ;
            int i ;
            string strHttpResponse = null ;
            string[] strLines ;
            string[] strItems ;
            List<string> listData ;
            ProtocolHttp httpCtrl ;

            // Reads hdrinfo.cgi without credentials, using 5-second timeouts. An HTTP failure
            // returns ProtocolHttp's code unchanged, not a MakeDllRetCode value.
            httpCtrl = new ProtocolHttp() ;
            httpCtrl.HostAddress = ConvertIp.ToString( InfoIpAddr.IpAddr ) ;
            httpCtrl.TimeoutSend = 5000 ;
            httpCtrl.TimeoutRecv = 5000 ;
            httpCtrl.PortNo = InfoIpAddr.HttpPortNo ;

            strHttpResponse = null ;
            nRet = httpCtrl.HttpGet( "/cgi-bin/hdrinfo.cgi" , ref nHttpState , ref strHttpResponse ) ;
            if( !httpCtrl.IsSuccess( nRet ) ) {
                return nRet ;
            }

            // The model comes from the first line whose text before '=' is exactly MODEL, with CR,
            // LF and quotes removed: MODEL="X1" gives X1.
            strLines = strHttpResponse.Split( '\n' ) ;
            for( i = 0 ; i < strLines.Length ; i++ ) {
                strItems = strLines[i].Split( '=' ) ;
                if( "MODEL" == strItems[0] ) {
                    RecSt.RecInfo.m_strRecModel = strItems[1] ;
                    RecSt.RecInfo.m_strRecModel = RecSt.RecInfo.m_strRecModel.Replace( "\r" , "" ) ;
                    RecSt.RecInfo.m_strRecModel = RecSt.RecInfo.m_strRecModel.Replace( "\n" , "" ) ;
                    RecSt.RecInfo.m_strRecModel = RecSt.RecInfo.m_strRecModel.Replace( "\"" , "" ) ;
                    break ;
                }
            }
            RecSt.RecInfo.m_RecIpAddr.IpAddr = InfoIpAddr.IpAddr ;

            listData = null ;
            if( f_True == GetKeywordData( "CAM_MODEL_" , strLines , "=" , ref listData ) ) {
                // Each camera list comes from consecutive KEYnnCH lines and fills at most 32
                // camera entries, in channel order.
                for( i = 0 ; i < listData.Count && i < 32 ; i++ ) {
                    RecSt.RegistCamInfo[i].ModelName = listData[i] ;
                }
            }
            listData = null ;
            if( f_True == GetKeywordData( "CAM_TITLE_" , strLines , "=" , ref listData ) ) {
                for( i = 0 ; i < listData.Count && i < 32 ; i++ ) {
                    RecSt.RegistCamInfo[i].CameraTitle = listData[i] ;
                }
            }
            listData = null ;
            if( f_True == GetKeywordData( "CAM_USER_" , strLines , "=" , ref listData ) ) {
                for( i = 0 ; i < listData.Count && i < 32 ; i++ ) {
                    RecSt.RegistCamInfo[i].UserName = listData[i] ;
                }
            }
            listData = null ;
            if( f_True == GetKeywordData( "CAM_PWD_" , strLines , "=" , ref listData ) ) {
                for( i = 0 ; i < listData.Count && i < 32 ; i++ ) {
                    RecSt.RegistCamInfo[i].Password = listData[i] ;
                }
            }
            listData = null ;
            if( f_True == GetKeywordData( "CAM_ADD_" , strLines , "=" , ref listData ) ) {
                for( i = 0 ; i < listData.Count && i < 32 ; i++ ) {
                    // Dotted address text is stored as an integer IPv4 value.
                    RecSt.RegistCamInfo[i].IPv4Address = ConvertIp.ToInt( listData[i] ) ;
                }
            }
            listData = null ;
            if( f_True == GetKeywordData( "CAM_HPORT_" , strLines , "=" , ref listData ) ) {
                for( i = 0 ; i < listData.Count && i < 32 ; i++ ) {
                    // Convert.ToInt32 throws FormatException if a port value is not numeric.
                    RecSt.RegistCamInfo[i].HttpPortNo = Convert.ToInt32( listData[i] ) ;
                }
            }
            return 0 ;
        }

        // nwcamsetup.html からカメラ設定情報を取得
        protected int AnalyzeRecorderNwCamSetupCGI( InfoIpAddr InfoIpAddr , string strUID , RecorderStructure RecSt )
        {
            bool f_True = true ;
            string[] strAcct ;
            int i ;
            int nRet ;
            string strHtml = null ;
            string strHttpResponse = strHtml ;

            try
            {
                // Pages 1 and 2 are appended into one string, in that order. A failing page
                // returns its error code; an exception during the fetches is caught, and parsing
                // goes on with whatever text was collected.
                nRet = GetNwCamSetupHtml( InfoIpAddr , strUID , 1 , ref strHtml ) ;
                if( 0 != nRet ) {
                    return nRet ;
                }
                nRet = GetNwCamSetupHtml( InfoIpAddr , strUID , 2 , ref strHtml ) ;
                if( 0 != nRet ) {
                    return nRet ;
                }
            }
            catch( Exception )
            {
            }
            strHttpResponse = strHtml ;

            strAcct = null ;
            // Each key ends with a tab, so a field is matched only when the tab follows its exact
            // name. Values found here overwrite what hdrinfo.cgi gave for the same camera indexes,
            // and an empty page changes nothing.
            if( f_True == GetAccountByNwCamsetup( "CAMERA_USER\t" , strHttpResponse , ref strAcct ) ) {
                for( i = 0 ; i < strAcct.Length ; i++ ) {
                    RecSt.RegistCamInfo[i].UserName = strAcct[i] ;
                }
            }
            strAcct = null ;
            if( f_True == GetAccountByNwCamsetup( "CAMERA_PASS\t" , strHttpResponse , ref strAcct ) ) {
                for( i = 0 ; i < strAcct.Length ; i++ ) {
                    RecSt.RegistCamInfo[i].Password = strAcct[i] ;
                }
            }
            strAcct = null ;
            if( f_True == GetAccountByNwCamsetup( "CAMERA_IP\t" , strHttpResponse , ref strAcct ) ) {
                for( i = 0 ; i < strAcct.Length ; i++ ) {
                    RecSt.RegistCamInfo[i].IPv4Address = ConvertIp.ToInt( strAcct[i] ) ;
                }
            }
            strAcct = null ;
            if( f_True == GetAccountByNwCamsetup( "CAMERA_TITLE\t" , strHttpResponse , ref strAcct ) ) {
                for( i = 0 ; i < strAcct.Length ; i++ ) {
                    RecSt.RegistCamInfo[i].CameraTitle = strAcct[i] ;
                }
            }
            strAcct = null ;
            if( f_True == GetAccountByNwCamsetup( "CAMERA_PORT\t" , strHttpResponse , ref strAcct ) ) {
                for( i = 0 ; i < strAcct.Length ; i++ ) {
                    RecSt.RegistCamInfo[i].HttpPortNo = Convert.ToInt32( strAcct[i] ) ;
                }
            }
            return 0 ;
        }

        // nwcamsetup 応答からカメラごとの値を取り出す
        protected bool GetAccountByNwCamsetup( string strKeyword , string strHttpResponse , ref string[] strAcctArry )
        {
            bool f_True = true ;
            // Finds the first occurrence of the keyword and takes the rest of that line from its
            // first double quote. It splits that text on commas and strips each item down to its
            // value, keeping at most 32 items. KEY\t("a","b"); yields a and b.
            if( f_True != String.IsNullOrEmpty( strHttpResponse ) && f_True != String.IsNullOrEmpty( strKeyword ) )
            {
                int i ;
                string[] strItems ;
                string strLine ;
                int nStartIdx ;
                int nEndIdx ;
                int nQuoteIdx ;
                int nCloseIdx ;

                nStartIdx = strHttpResponse.IndexOf( strKeyword ) ;
                if( 0 > nStartIdx ) {
                    return false ;
                }
                // A newline must follow the keyword; a match on the last line without one returns
                // false.
                nEndIdx = strHttpResponse.IndexOf( "\n" , strKeyword.Length + nStartIdx ) ;
                if( 0 > nEndIdx ) {
                    return false ;
                }
                strLine = strHttpResponse.Substring( nStartIdx , nEndIdx - nStartIdx ) ;
                nQuoteIdx = strLine.IndexOf( "\"" ) ;
                if( 0 > nQuoteIdx ) {
                    return false ;
                }
                strLine = strLine.Substring( nQuoteIdx ) ;
                strItems = strLine.Split( ',' ) ;
                if( 0 == strItems.Length ) {
                    return false ;
                }
                strAcctArry = new string[Math.Min( strItems.Length , 32 )] ;
                for( i = 0 ; i < strItems.Length && i < 32 ; i++ ) {
                    nCloseIdx = strItems[i].LastIndexOf( ")" ) ;
                    // The text is cut at the last ')' unless it stands at index 0; the Replace
                    // calls below remove any brackets that remain.
                    if( 0 < nCloseIdx ) {
                        strAcctArry[i] = strItems[i].Substring( 0 , nCloseIdx ) ;
                    } else {
                        strAcctArry[i] = strItems[i] ;
                    }
                    strAcctArry[i] = strAcctArry[i].Replace( "\"" , "" ) ;
                    strAcctArry[i] = strAcctArry[i].Replace( "\r" , "" ) ;
                    strAcctArry[i] = strAcctArry[i].Replace( "\n" , "" ) ;
                    strAcctArry[i] = strAcctArry[i].Replace( "(" , "" ) ;
                    strAcctArry[i] = strAcctArry[i].Replace( ")" , "" ) ;
                    strAcctArry[i] = strAcctArry[i].Replace( ";" , "" ) ;
                }
                return true ;
            }
            return false ;
        }

        // nwcamsetup ページ取得
        protected int GetNwCamSetupHtml( InfoIpAddr InfoIpAddr , string strUID , int nPageNo , ref string strHtml )
        {
            ProtocolHttp httpCtrl ;
            int nRet ;
            string strPage ;
            string strCgi ;
            string strHttpResponse = null ;

            // A null UID returns 13 and a null address returns 3, both bare codes.
            if( null == strUID ) {
                return 13 ;
            }
            if( null == InfoIpAddr ) {
                return 3 ;
            }
            // Page number 1 selects nwcamsetup.html; any other number selects nwcamsetup1.html.
            if( 1 == nPageNo ) {
                strPage = "nwcamsetup.html" ;
            } else {
                strPage = "nwcamsetup1.html" ;
            }

            httpCtrl = new ProtocolHttp() ;
            httpCtrl.HostAddress = ConvertIp.ToString( InfoIpAddr.IpAddr ) ;
            httpCtrl.TimeoutSend = 5000 ;
            httpCtrl.TimeoutRecv = 5000 ;
            httpCtrl.PortNo = InfoIpAddr.HttpPortNo ;

            strCgi = String.Format( "/cgi-bin/camnetwork.cgi?UID={0:s}&HTML={1:s}" , strUID , strPage ) ;
            int nHttpState = -1 ;
            strHttpResponse = null ;
            nRet = httpCtrl.HttpGet( strCgi , ref nHttpState , ref strHttpResponse ) ;
            if( !httpCtrl.IsSuccess( nRet ) ) {
                return MakeDllRetCode( 6014 , nRet ) ;
            }
            // Appends instead of assigning, so successive calls build up the pages in the caller's
            // string; a null starting value acts as empty in string concatenation.
            strHtml += strHttpResponse ;
            return 0 ;
        }

        // "キーワードNNCH=値" 形式の行から値を取り出す
        protected static bool GetKeywordData( string strBaseKeyword , string[] strOrgDataArry , string strDelimiter , ref List<string> strDestList )
        {
            int i ;
            int nCh ;
            string strValue ;
            string strKey ;
            int nCount = strOrgDataArry.Length ;

            for( i = 0 ; i < nCount ; i++ ) {
                if( 0 <= strOrgDataArry[i].IndexOf( strBaseKeyword ) ) {
                    break ;
                }
            }
            if( i >= nCount ) {
                return false ;
            }

            strDestList = new List<string>() ;
            nCh = 1 ;
            do {
                strKey = strBaseKeyword + nCh.ToString( "00" ) + "CH" ;
                if( 0 > strOrgDataArry[i].IndexOf( strKey ) ) {
                    break ;
                }
                // Keeps only the text between the first and second delimiter characters, so a
                // value that itself contains '=' is cut short.
                strValue = strOrgDataArry[i].Split( strDelimiter[0] )[1] ;
                strValue = strValue.Replace( "\r" , "" ) ;
                strValue = strValue.Replace( "\n" , "" ) ;
                strDestList.Add( strValue ) ;
                i++ ;
                nCh++ ;
            } while( i < nCount ) ;
            return true ;
        }

        // "キーワード"の後ろのカンマ区切りの値を取り出す
        protected bool GetKeywordData( string strBaseKeyword , string strOrgData , ref List<string> strDestList )
        {
            // Takes the rest of the keyword's line, or the rest of the text when no newline
            // follows, and keeps what lies between its first and last double quotes. That part is
            // split on commas, with quotes and CR removed: KEY = "a,b" gives a and b. Fewer than
            // two quotes returns false.
            string strLine ;
            string strValue ;
            string[] strItems ;
            int nQuoteIdx ;
            int i ;
            int nStartIdx = strOrgData.IndexOf( strBaseKeyword ) ;
            if( 0 > nStartIdx ) {
                return false ;
            }
            int nEndIdx = strOrgData.IndexOf( "\n" , nStartIdx ) ;
            if( 0 > nEndIdx ) {
                nEndIdx = strOrgData.Length ;
            }
            strLine = strOrgData.Substring( strBaseKeyword.Length + nStartIdx , nEndIdx - nStartIdx - strBaseKeyword.Length ) ;
            nQuoteIdx = strLine.IndexOf( "\"" ) ;
            if( 0 > nQuoteIdx ) {
                return false ;
            }
            strLine = strLine.Substring( nQuoteIdx + 1 , strLine.Length - nQuoteIdx - 1 ) ;
            nQuoteIdx = strLine.LastIndexOf( "\"" ) ;
            if( 0 > nQuoteIdx ) {
                return false ;
            }
            strLine = strLine.Substring( 0 , nQuoteIdx ) ;
            strItems = strLine.Split( ',' ) ;
            strDestList = new List<string>() ;
            for( i = 0 ; i < strItems.Length ; i++ ) {
                strValue = strItems[i] ;
                strValue = strValue.Replace( "\"" , "" ) ;
                strValue = strValue.Replace( "\r" , "" ) ;
                strDestList.Add( strValue ) ;
            }
            return true ;
        }

        /// <summary>
        /// Releases nothing here; a derived class may override it to free its own resources.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
        }

        public void Dispose()
        {
            Dispose( true ) ;
            // Finalization is suppressed after Dispose(true), following the standard disposal
            // pattern.
            GC.SuppressFinalize( this ) ;
        }

        /// <summary>
        /// Static count of XML-based slots still waiting for their preliminary download. The wait
        /// loop counts it down, and Old_DownloadSaveCallBack checks it.
        /// </summary>
        private static int tmp_rec_num=0;

        /// <summary>
        /// Static copy of each slot's address. The static callbackDownload_1st compares reported
        /// recorders against it, skipping null entries.
        /// </summary>
        private static InfoIpAddr[]	tmp_xinfoIpAddr;
    }
}
