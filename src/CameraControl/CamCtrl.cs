/*
 * Sends saved settings to a networked camera over HTTP CGI requests and FTP-related calls. The
 * shared static tables and format strings below hold the CGI register keys, parameter values and
 * query patterns used when building requests. The path-based UploadProperty checks a .pcs file,
 * extracts several sections from it, reads the camera's current settings and then uploads the
 * pieces in a fixed order, rolling the FTP server setting back if a step fails after it was
 * changed. The property-based overloads fill in a missing address, port or credentials and then
 * write each CGI group in m_CgiCamGroupKindTable, with retries and reboot waits. CGIs that belong
 * to the shared encoder CGI are not sent directly; they are queued in the static per-address
 * dictionary m_EncoderCommonCGIs, which all instances share.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// Camera Manager.
    /// <para>
    /// カメラ監視コントロールクラス。
    /// </para>
    /// <para lang="en">
    /// Camera Manager.
    /// </para>
    /// </summary>
    public partial class CamCtrl : SACamControl
    {
        /// <summary>
        /// Exit flag.
        /// <para>
        /// 終了フラグ。
        /// </para>
        /// <para lang="en">
        /// Exit flag.
        /// </para>
        /// </summary>
        public static bool m_IsAbort = false;

        /// <summary>
        /// Table of CGI text line strings during MPEG multicast address setting.
        /// <para>
        /// MPEGマルチキャストアドレス設定時のCGIテキスト行文字列のテーブル。
        /// </para>
        /// <para lang="en">
        /// Table of CGI text line strings during MPEG multicast address setting.
        /// </para>
        /// </summary>
        protected static string[] SET_MPEG_MULTI_ADDR_ST1_TBL = new string[]
        {
            CamCgi.SetMpeg.WriteText6.RegaddrIp1a,
            CamCgi.SetMpeg.WriteText6.RegaddrIp1b,
            CamCgi.SetMpeg.WriteText6.RegaddrIp1c,
            CamCgi.SetMpeg.WriteText6.RegaddrIp1d
        };

        /// <summary>
        /// Table of CGI text line strings during Stream 2 MPEG multicast address setting.
        /// <para>
        /// ストリーム2のMPEGマルチキャストアドレス設定時のCGIテキスト行文字列のテーブル。
        /// </para>
        /// <para lang="en">
        /// Table of CGI text line strings during Stream 2 MPEG multicast address setting.
        /// </para>
        /// </summary>
        protected static string[] SET_MPEG_MULTI_ADDR_ST2_TBL = new string[]
        {
            CamCgi.SetMpegSt2.WriteText4.RegaddrIp1a,
            CamCgi.SetMpegSt2.WriteText4.RegaddrIp1b,
            CamCgi.SetMpegSt2.WriteText4.RegaddrIp1c,
            CamCgi.SetMpegSt2.WriteText4.RegaddrIp1d
        };

        /// <summary>
        /// Table of CGI text line strings during H.264 multicast address setting.
        /// <para>
        /// H.264マルチキャストアドレス設定時のCGIテキスト行文字列のテーブル。
        /// </para>
        /// <para lang="en">
        /// Table of CGI text line strings during H.264 multicast address setting.
        /// </para>
        /// </summary>
        protected static string[] SET_H264_MULTI_ADDR_ST1_TBL = new string[]
        {
            CamCgi.SetH264.WriteText5.RegaddrIp1a,
            CamCgi.SetH264.WriteText5.RegaddrIp1b,
            CamCgi.SetH264.WriteText5.RegaddrIp1c,
            CamCgi.SetH264.WriteText5.RegaddrIp1d
        };

        /// <summary>
        /// Table of CGI text line strings during Stream 2 H.264 multicast address setting.
        /// <para>
        /// ストリーム2のH.264マルチキャストアドレス設定時のCGIテキスト行文字列のテーブル。
        /// </para>
        /// <para lang="en">
        /// Table of CGI text line strings during Stream 2 H.264 multicast address setting.
        /// </para>
        /// </summary>
        protected static string[] SET_H264_MULTI_ADDR_ST2_TBL = new string[]
        {
            CamCgi.SetH264St2.WriteText3.RegaddrIp1a,
            CamCgi.SetH264St2.WriteText3.RegaddrIp1b,
            CamCgi.SetH264St2.WriteText3.RegaddrIp1c,
            CamCgi.SetH264St2.WriteText3.RegaddrIp1d
        };

        /// <summary>
        /// Table of CGI text line strings during CGI multicast address setting.
        /// <para>
        /// CGIマルチキャストアドレス設定時のCGIテキスト行文字列のテーブル。
        /// </para>
        /// <para lang="en">
        /// Table of CGI text line strings during CGI multicast address setting.
        /// </para>
        /// </summary>
        protected static string[] CGI_MULTI_ADDR_TBL = new string[] {
                                                    CamCgi.SetCGIMULTICAST.WriteText.RegaddrIp1a,
                                                    CamCgi.SetCGIMULTICAST.WriteText.RegaddrIp1b,
                                                    CamCgi.SetCGIMULTICAST.WriteText.RegaddrIp1c,
                                                    CamCgi.SetCGIMULTICAST.WriteText.RegaddrIp1d};

        /// <summary>
        /// FOG table.
        /// <para>
        /// FOGのテーブル。
        /// </para>
        /// <para lang="en">
        /// FOG table.
        /// </para>
        /// </summary>
        protected static string[] SET_FOG_TBL = new string[] {  CamCgi.SetCONT.CtrlText.RegaddrFogOnOff,
                                                    CamCgi.SetCONT.CtrlText.RegaddrFogCalc,
                                                    CamCgi.SetCONT.CtrlText.RegaddrFogLevel,
                                                    CamCgi.SetCONT.CtrlText.RegaddrFogRed,
                                                    CamCgi.SetCONT.CtrlText.RegaddrFogGlue };

        /// <summary>
        /// FOG parameter table.
        /// <para>
        /// FOG用パラメータのテーブル。
        /// </para>
        /// <para lang="en">
        /// FOG parameter table.
        /// </para>
        /// </summary>
        protected static string[] SET_FOG_PARAM_TBL = new string[] {   CamCgi.SetCONT.CtrlText.ParamFogOff,
                                                    CamCgi.SetCONT.CtrlText.ParamFogCalc0,
                                                    CamCgi.SetCONT.CtrlText.ParamFogLevel0,
                                                    CamCgi.SetCONT.CtrlText.ParamFogRed0,
                                                    CamCgi.SetCONT.CtrlText.ParamFogGlue0};

        /// <summary>
        /// FOG table - 316L only.
        /// <para>
        /// 316L専用のFOGのテーブル。
        /// </para>
        /// <para lang="en">
        /// FOG table - 316L only.
        /// </para>
        /// </summary>
        protected static string[] SET_FOG_316L_TBL = new string[] {  CamCgi.SetCONT.CtrlText316L.RegaddrFogOnOff,
                                                    CamCgi.SetCONT.CtrlText316L.RegaddrFogCalc,
                                                    CamCgi.SetCONT.CtrlText316L.RegaddrFogLevel,
                                                    CamCgi.SetCONT.CtrlText316L.RegaddrFogRed,
                                                    CamCgi.SetCONT.CtrlText316L.RegaddrFogGlue };

        /// <summary>
        /// FOG parameter table - 316L only.
        /// <para>
        /// 316L専用のFOG用パラメータのテーブル。
        /// </para>
        /// <para lang="en">
        /// FOG parameter table - 316L only.
        /// </para>
        /// </summary>
        protected static string[] SET_FOG_PARAM_316L_TBL = new string[] {   CamCgi.SetCONT.CtrlText316L.ParamFogOff,
                                                    CamCgi.SetCONT.CtrlText316L.ParamFogCalc0,
                                                    CamCgi.SetCONT.CtrlText316L.ParamFogLevel0,
                                                    CamCgi.SetCONT.CtrlText316L.ParamFogRed0,
                                                    CamCgi.SetCONT.CtrlText316L.ParamFogGlue0};

        /// <summary>
        /// FOCUS DISTANCE table.
        /// <para>
        /// FOCUS DISTANCEのテーブル。
        /// </para>
        /// <para lang="en">
        /// FOCUS DISTANCE table.
        /// </para>
        /// </summary>
        protected static string[] SET_FOCUSDISTANCE_TBL = new string[] {  CamCgi.SetPICZOOM.WriteText.RegaddrFocusDisType };

        /// <summary>
        /// FOCUS DISTANCE parameter table.
        /// <para>
        /// FOCUS DISTANCE用パラメータのテーブル。
        /// </para>
        /// <para lang="en">
        /// FOCUS DISTANCE parameter table.
        /// </para>
        /// </summary>
        protected static string[] SET_PARAM_FOCUSDISTANCE_TBL = new string[] {   CamCgi.SetPICZOOM.WriteText.ParamFocusDisExt,
                                                                    CamCgi.SetPICZOOM.WriteText.ParamFocusDisMid,
                                                                    CamCgi.SetPICZOOM.WriteText.ParamFocusDisNear0 ,
                                                                    CamCgi.SetPICZOOM.WriteText.ParamFocusDisInf};

        /// <summary>
        /// HLC (Highlight Compensation; Backlight Compensation) table.
        /// <para>
        /// HLC (ハイライトコンペンセーション; 逆光補正) のテーブル。
        /// </para>
        /// <para lang="en">
        /// HLC (Highlight Compensation; Backlight Compensation) table.
        /// </para>
        /// </summary>
        protected static string[] SET_HLC_TBL = new string[] {  CamCgi.SetCONT.WriteText.RegaddrHLC1,
                                                    CamCgi.SetCONT.WriteText.RegaddrHLC2,
                                                    CamCgi.SetCONT.WriteText.RegaddrHLC3,
                                                    CamCgi.SetCONT.WriteText.RegaddrHLC4,
                                                    CamCgi.SetCONT.WriteText.RegaddrHLC5,
                                                    CamCgi.SetCONT.WriteText.RegaddrHLC6,
                                                    CamCgi.SetCONT.WriteText.RegaddrHLC7 };

        /// <summary>
        /// HLC (Highlight Compensation; Backlight Compensation) parameter table.
        /// <para>
        /// HLC (ハイライトコンペンセーション; 逆光補正) 用パラメータのテーブル。
        /// </para>
        /// <para lang="en">
        /// HLC (Highlight Compensation; Backlight Compensation) parameter table.
        /// </para>
        /// </summary>
        protected static string[] SET_HLC_PARAM_TBL = new string[] {    CamCgi.SetCONT.WriteText.ParamNum32,
                                                        CamCgi.SetCONT.WriteText.ParamNum33,
                                                        CamCgi.SetCONT.WriteText.ParamNum34,
                                                        CamCgi.SetCONT.WriteText.ParamNum35,
                                                        CamCgi.SetCONT.WriteText.ParamNum36,
                                                        CamCgi.SetCONT.WriteText.ParamNum37,
                                                        CamCgi.SetCONT.WriteText.ParamNum38 };

        /// <summary>
        /// CGI parameter command string.
        /// <para>
        /// CGIパラメータコマンド文字列。
        /// </para>
        /// <para lang="en">
        /// CGI parameter command string.
        /// </para>
        /// </summary>
        private static string m_strCgiParmFormStr = "{0}={1}";

        /// <summary>
        /// CGI standard request command string.
        /// <para>
        /// CGI標準リクエストコマンド文字列。
        /// </para>
        /// <para lang="en">
        /// CGI standard request command string.
        /// </para>
        /// </summary>
        private static string m_strCgiStdForm = "{0}&{1}={2}";

        /// <summary>
        /// CGI command string to be appended.
        /// <para>
        /// CGI末尾に付加するコマンド文字列。
        /// </para>
        /// <para lang="en">
        /// CGI command string to be appended.
        /// </para>
        /// </summary>
        private static string m_strCgiAddParmForm = "&{0}={1}";
        /// <summary>
        /// Read once from CamCgi when the type is initialized; each pair holds the same key from
        /// two CamCgi text groups, one for stream 1 and one for stream 2.
        /// </summary>
        private static string SETBASIC_LANGUAGE = CamCgi.SetBASIC.WriteText1.Language;
        private static string SETBASIC_LANGUAGE_2 = CamCgi.SetBASIC.WriteText2.Language;
        private static string SETBASIC_LANGUAGE_S2 = CamCgi.SetBasicSt2.WriteText1.Language;
        private static string SETBASIC_LANGUAGE_S2_2 = CamCgi.SetBasicSt2.WriteText2.Language;
        private static string REGADDR_ALARM = CamCgi.SetCALARM.WriteText.Regaddr;
        private static string REGADDR_ALARM_2 = CamCgi.SetCALARM.CtrlText2.Regaddr;

        private bool m_IsExecOpenFtpPort;

        /// <summary>
        /// Encoder common CGIs by IP address.
        /// <para>
        /// IPアドレス毎のエンコーダ共通CGI。
        /// </para>
        /// <para lang="en">
        /// Encoder common CGIs by IP address.
        /// </para>
        /// </summary>
        protected static Dictionary<int, CGIEncoderCommon> m_EncoderCommonCGIs = new Dictionary<int, CGIEncoderCommon>();

        protected Dictionary<eCamParamKinds, object> m_UploadCgiParmNameTable;
        protected Dictionary<int, object> m_PropCam2DevValOnOffTbl;
        protected List<CgiCamGroupKind> m_CgiCamGroupKindTable;
        protected int m_GetCamEvrProcCnt;
        protected bool m_GetCamEvrProcFlg;
        private static BootpCamera s_bootpCamera;

        /// <summary>
        /// Always reports -1; no specific model number is tied to this class.
        /// </summary>
        public override int ModelNo
        {
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// FTP log can be accessed or not related to acquisition of authorization information.
        /// </summary>
        protected virtual bool IsExistFtpLog
        {
            // Always true here; it is virtual, so a derived camera class can report that no FTP
            // log is available.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Exposes the "{0}&amp;{1}={2}" pattern: string.Format(CgiStdForm, "A", "k", "v") yields
        /// "A&amp;k=v", appending one key/value pair to an existing request string.
        /// </summary>
        public static string CgiStdForm { get { return m_strCgiStdForm; } }

        public static string CgiAddParmForm { get { return m_strCgiAddParmForm; } }

        /// <summary>
        /// Resets the CAM.EVR processing counter and flag; the finally block calls
        /// base.Dispose(true) only if the try body did not get as far as setting bInit.
        /// </summary>
        public CamCtrl()
        {
            bool bInit = false;

            try
            {
                m_GetCamEvrProcCnt = 0;
                m_GetCamEvrProcFlg = false;
                bInit = true;
            }
            finally
            {
                // bInit is set only as the last step of the try, so any exception before it leaves
                // bInit false and triggers the dispose.
                if (false == bInit)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Check whether two firmware versions are friend.
        /// </summary>
        /// <param name="nModelNo1">
        /// Firmware version 1.
        /// </param>
        /// <param name="nModelNo2">
        /// Firmware version 2.
        /// </param>
        /// <returns>
        /// True: Friend; False: Non-Friend.
        /// </returns>
        public static bool IsFriendFirmwareType(int nModelNo1, int nModelNo2)
        {
            // Passes the camera device kind along with both numbers to DeviceCtrl, so the result
            // follows the camera rules there.
            return DeviceCtrl.IsFriendFirmwareType(SystemAdmin.eSaDeviceKinds.Camera, nModelNo1, nModelNo2);
        }

        /// <summary>
        /// Is the supported BB-series camera.
        /// </summary>
        /// <param name="modelNo">Model No.</param>
        /// <returns>True: true; False: false.</returns>
        /// <remarks>
        /// Both new type and old tyle.
        /// </remarks>
        public static bool IsModelCameraBB(SystemAdmin.ModelCamera modelNo)
        {
            // Passes straight through to DeviceInfoBasic, which covers both the new and the old BB
            // types.
            return DeviceInfoBasic.IsModelCameraBB(modelNo);
        }

        /// <summary>
        /// Check if BB-series camera model is new type or old type, or non-BB series
        /// </summary>
        /// <param name="modelNo"></param>
        /// <returns>
        /// BB series Old type: -1
        /// non-BB series: 0
        /// BB series New type: 1
        /// </returns>
        public static int IsModelCameraBBNewOld(SystemAdmin.ModelCamera modelNo)
        {
            // Passes straight through; callers compare the result with -1, 0 or 1 rather than
            // treating it as a boolean.
            return DeviceInfoBasic.IsModelCameraBBNewOld(modelNo);
        }

        /// <summary>
        /// Camera model supported by System Admin or not.
        /// </summary>
        /// <param name="modelNo">Camera Model No.</param>
        /// <returns>True: Yes; False: No.</returns>
        public static bool IsSupportCameraOfSystemAdmin(SystemAdmin.ModelCamera modelNo)
        {
            // Passes straight through to DeviceInfoBasic with no added checks.
            return DeviceInfoBasic.IsSupportCameraOfSystemAdmin(modelNo);
        }

        /// <summary>
        /// Camera model supported by Admin Console or not.
        /// </summary>
        /// <param name="modelNo">Camera Model No.</param>
        /// <param name="iAdminConsoleExes">Admin Console Exes.</param>
        /// <returns>True: Yes; False: No.</returns>
        public static bool IsSupportCameraOfAdminConsole(SystemAdmin.ModelCamera modelNo, int iAdminConsoleExes)
        {
            // Passes the model and iAdminConsoleExes value through unchanged to DeviceInfoBasic.
            return DeviceInfoBasic.IsSupportCameraOfAdminConsole(modelNo, iAdminConsoleExes);
        }

        /// <summary>
        /// Uploads a .pcs settings file, or a folder holding one, to the camera at ipAddr. Every
        /// failure, including a null ipAddr, is returned as an error code rather than thrown:
        /// AdminConsoleException supplies its own code and any other exception maps to the
        /// 5006/5002 code. On success it returns the ERR_NO/ERR_NO code.
        /// </summary>
        public override int UploadProperty(IPAddress ipAddr, int httpPortNo, int ftpPortNo, string userName, string password, string uploadFileName, ref DeviceCtrl.StGetInfo getInfo)
        {
            // Starts ON and is switched OFF only when a .pcs file is found in the folder, so after
            // the scan ON means no .pcs file was found.
            bool bRet = DEFINE.ON;
            int iRet = 0;
            CamNetworkInfo camNetInfo = null;
            // Set true once the FTP server setting has been changed from its original state; while
            // true, both catch blocks call SetFTPserver(ipAddr, 0) before returning.
            bool bFtpServerOn = false;

            string strFtpPortNo = null;

            string strExtPcs = null;
            string[] strFileNames = null;
            string[] pairFileNames = null;
            string strSetData = null;
            byte[] binUpLoadData = null;
            string strUploadFileExt = null;
            byte[] setSystemConfig = null;
            string[] camEvr = null;
            string[] camEvrPictureNo = null;
            string[] presetTitle = null;

            // nHead and nTail locate the FTPS value inside the SETDATA text near the end of the
            // upload.
            int nHead = 0;
            int nTail = 0;
            // UTF-8 is used only to decode the two-byte file marker; the later settings text from
            // the camera is decoded as ASCII.
            Encoding enc = Encoding.UTF8;

            strSetData = string.Empty;
            int iFix = 0;

            //対になっているファイルを格納するList
            List<string> lstFileNames = new List<string>();
            camNetInfo = null;

            try
            {
                // This exception is thrown inside the try, so it is turned into the 5006/5002
                // return code by the generic catch rather than reaching the caller.
                if (null == ipAddr)
                {
                    throw new ArgumentNullException("ipAddr");
                }
                //////////// 引数の保存を行う ////////////////////
                this.AdminUserName = userName; //カメラ管理ユーザーID
                // The credentials and ports are stored on the instance before the file is checked,
                // so they are updated even if the upload then fails.
                this.AdminPassword = password; //カメラ管理パスワード
                this.FtpPortNo = (ushort)ftpPortNo;    //FTPのポート番号
                this.m_nHttpPortNo = httpPortNo;//Httpのポート番号
                //////////////////////////////////////////////////
                strExtPcs = Path.GetExtension(uploadFileName);
                //pcsファイル以外が指定された場合はフォルダとして扱う
                if (0 != string.Compare(strExtPcs, ".pcs", true, CultureInfo.CurrentCulture))
                {
                    //対になるpcsファイルが含まれているかのチェック
                    strFileNames = Directory.GetFiles(uploadFileName);
                    // Any path without a .pcs extension is treated as a folder; a regular file
                    // passed here makes Directory.GetFiles throw, which ends in the 5006/5002
                    // code. The extension comparisons ignore case.
                    for (int i = 0; i < strFileNames.Length; ++i)
                    {
                        string strExt = Path.GetExtension(strFileNames[i]);
                        //pcsファイルの拡張子
                        if (0 == string.Compare(strExt, ".pcs", true, CultureInfo.CurrentCulture))
                        {
                            //pcsファイルが存在している
                            bRet = DEFINE.OFF;
                            //uploadfileNameをpcsファイルにする

                            uploadFileName = strFileNames[i];
                        }
                        else
                        {
                            //pcsファイル以外
                            if (0 != string.Compare(strExt, ".dat", true, CultureInfo.CurrentCulture))
                            {
                                // Files other than .pcs and .dat are kept as companion files and
                                // later passed to UploadFTPInfo as pairFileNames. If the folder
                                // holds several .pcs files, the last one listed replaces the
                                // earlier ones as uploadFileName.
                                lstFileNames.Add(strFileNames[i]);
                            }

                        }

                    }
                    //対になるpcsファイルが存在しなかった場合はエラーとする
                    if (bRet != DEFINE.OFF)
                    {
                        // A folder with no .pcs file fails with the same 5006/5052 code used for a
                        // badly formed file.
                        iRet = DeviceCtrl.MakeDllRetCode(5006, 5052);
                        throw new AdminConsoleException(iRet);
                    }
                    // pairFileNames stays null when the folder holds only the .pcs and .dat files.
                    if (lstFileNames.Count != 0)
                    {
                        //対になるファイルが存在していた場合はデータに保持する
                        pairFileNames = lstFileNames.ToArray();
                    }
                }

                // A missing file gets its own 5006/5028 code instead of the 5006/5052 format code.
                if (DEFINE.ON == File.Exists(uploadFileName))
                {
                    //カメラ取得データを読み込み
                    binUpLoadData = File.ReadAllBytes(uploadFileName);
                    if (null == binUpLoadData)
                    {
                        iRet = DeviceCtrl.MakeDllRetCode(5006, 5052);
                        throw new AdminConsoleException(iRet);
                    }
                    //ファイル識別文字取得
                    strUploadFileExt = enc.GetString(binUpLoadData, 0, 2);
                    //空(NULL）かどうかを判断
                    if (DEFINE.ON == string.IsNullOrEmpty(strUploadFileExt))
                    {
                        //エラー処理
                        iRet = DeviceCtrl.MakeDllRetCode(5006, 5052);
                        throw new AdminConsoleException(iRet);
                    }
                    // The first two bytes must decode to "CS". A file shorter than two bytes makes
                    // GetString throw, and one shorter than four bytes fails when bytes 2 and 3
                    // are read; both end in the 5006/5002 code.
                    if ("CS" != strUploadFileExt)
                    {
                        //エラー処理
                        iRet = DeviceCtrl.MakeDllRetCode(5006, 5052);
                        throw new AdminConsoleException(iRet);
                    }
                    
                    int iPcsDataVer1 = 0;       // iPcsDataVer1    バージョン情報（上位）
                    int iPcsDataVer2 = 0;       // iPcsDataVer2   バージョン情報（下位）
                    // Each version byte is turned into its decimal text and parsed back, so a byte
                    // from 0 to 255 comes back as the same number.
                    if (!int.TryParse(binUpLoadData[2].ToString(), out iPcsDataVer1))
                    {
                        iRet = DeviceCtrl.MakeDllRetCode(5006, 5052);
                        throw new AdminConsoleException(iRet);
                    }
                    else if (!int.TryParse(binUpLoadData[3].ToString(), out iPcsDataVer2))
                    {
                        iRet = DeviceCtrl.MakeDllRetCode(5006, 5052);
                        throw new AdminConsoleException(iRet);
                    }
                    // Bytes 2 and 3 are combined as high and low parts of a base-16 value: bytes 0
                    // and 3 give 0*16+3 = 3, which is accepted, while bytes 1 and 0 give 16, which
                    // falls through to the 5006/5052 rejection.
                    int iPcsVersion = iPcsDataVer1 * 16 + iPcsDataVer2;

                    // Only versions 1 to 3 are handled, and the same version value is passed to
                    // each of the three PCS extraction calls so they read the layout that matches
                    // it.
                    if (1 <= iPcsVersion && iPcsVersion <= 3)
                    {
                        //SYSTEM CFGデータ取得
                        iRet = GetSystemcfgFromPCSFile(ref binUpLoadData, ref setSystemConfig, iPcsVersion);
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(iRet);
                        }

                        //SETDATAデータ取得
                        iRet = GetSetdataFromPCSFile(ref binUpLoadData, ref strSetData, iPcsVersion);
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(iRet);
                        }

                        //CAM.EVRデータ取得
                        iRet = GetCamEvrFromPCSFile(ref binUpLoadData, ref iFix, ref camEvr, ref camEvrPictureNo, ref presetTitle, iPcsVersion);
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(iRet);
                        }

                        //機種別現在設定情報から、更新データをを取得
                        byte[] newSourceSetting = null;

                        // The camera's current settings are read before any upload step, so
                        // newSourceSetting reflects the camera state from before this upload and
                        // is used only in the final UploadSetdata3 step.
                        iRet = GetSetdata(ipAddr, ref newSourceSetting);
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            // This failure returns directly instead of throwing; the FTP server
                            // setting has not been changed yet at this point, so there is nothing
                            // to roll back.
                            return iRet;
                        }

                        //FTP許可/不許可データ取得
                        iRet = CheckedFTPpermission(ipAddr, ref camNetInfo);
                        // camNetInfo is filled here and reused by UploadFTPInfo, UploadSetdata2
                        // and UploadSetdata3, so this call must come before all of them.
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(iRet);
                        }

                        //FTP無効化
                        if (DEFINE.ON != camNetInfo.CanAccessFtp)
                        {
                            // "FTPserverは不許可にする " 
                            iRet = SetFTPserver(ipAddr, 1);
                            if (!DeviceCtrl.IsSuccess(iRet))
                            {
                                throw new AdminConsoleException(iRet);
                            }
                            // Set only when CanAccessFtp was not ON and SetFTPserver(ipAddr, 1)
                            // succeeded; a camera that already allows FTP is never rolled back.
                            bFtpServerOn = true;
                        }

                        //****************************** init_end.binのフォーマット 開始 ******************************

                        //start_hm.bin : 作業用録画マップPCSファイルの先頭フォーマットデータのアップロード
                        iRet = UploadCamEvr2(ipAddr, ref iFix, ref camEvr, ref camEvrPictureNo, ref presetTitle);
                        // The upload order is fixed: UploadCamEvr2, UploadSetdata1, UploadCamEvr,
                        // UploadFTPInfo, the FTPS step, UploadSetdata2 and UploadSetdata3. The
                        // first failing step stops the sequence and goes to the
                        // AdminConsoleException handler.
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(iRet);
                        }

                        //SETDATAフォーマットのアップロード
                        iRet = UploadSetdata1(ipAddr, strSetData);
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(iRet);
                        }

                        //人物情報のアップロード
                        iRet = UploadCamEvr(ipAddr, ref iFix, ref camEvr, ref camEvrPictureNo, ref presetTitle);
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(iRet);
                        }

                        //設定情報 on-off.datのアップロード
                        iRet = UploadFTPInfo(ipAddr, setSystemConfig, pairFileNames, camNetInfo);
                        // setSystemConfig comes from GetSystemcfgFromPCSFile and pairFileNames
                        // from the folder scan, so this step receives the companion files only in
                        // folder mode.
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(iRet);
                        }

                        //FTP有効化
                        nTail = 0;
                        // This applies the FTP server flag taken from the SETDATA text. The number starts
                        // 6 characters after "FTPS,", which skips the 5-character key and one more
                        // character. Its length is the distance to the next "\n" minus 2. For
                        // example, with "FTPS," at index 10 and "\n" at 20, the head is 16 and the
                        // length is 2.
                        nTail = strSetData.IndexOf("FTPS,", 0);
                        if (0 <= nTail)
                        {
                            nHead = nTail + 6;
                            // If no "\n" follows the head, the length is taken up to the closing
                            // quote instead. If the text is not a number, this step is skipped and
                            // the upload continues.
                            nTail = strSetData.IndexOf("\n", nHead) - nHead - 2;
                            // If neither a newline nor a quote follows the head, the computed
                            // length is negative and Substring throws; the generic catch then
                            // rolls back the FTP server setting and returns the 5006/5002 code.
                            if (nTail < 0)
                            {
                                nTail = strSetData.IndexOf("\"", nHead) - nHead;
                            }
                            // A missing "FTPS," key skips this whole block, so bFtpServerOn stays
                            // true and no later step in the shown code resets it on success.
                            strFtpPortNo = strSetData.Substring(nHead, nTail);
                            int nftpport = -1;
                            if (DEFINE.ON == int.TryParse(strFtpPortNo, out nftpport))
                            {
                                // "FTPserverの使用と不許可は次で決める " 
                                iRet = SetFTPserver(ipAddr, nftpport);
                                if (!DeviceCtrl.IsSuccess(iRet))
                                {
                                    throw new AdminConsoleException(iRet);
                                }
                                // Once the value from the file has been applied, the rollback in
                                // the catch blocks is turned off, so a later failure keeps the
                                // FTPS value from the file.
                                bFtpServerOn = false;
                            }
                        }
                        //setdatex.tmp : SETDATAファイルのアップロード
                        iRet = UploadSetdata2(ipAddr, strSetData, camNetInfo);
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(iRet);
                        }

                        //init_end.bin　Updateファイルのアップロード
                        string strNewGetSetting = string.Empty;
                        // Passed unchanged as the last argument to UploadSetdata3.
                        long lUpdataSetdataSite = 1;

                        // If GetSetdata succeeded but left newSourceSetting null, GetString throws
                        // here and the upload ends with the 5006/5002 code.
                        strNewGetSetting = System.Text.Encoding.ASCII.GetString(newSourceSetting);
                        iRet = UploadSetdata3(ipAddr, strNewGetSetting, camNetInfo, lUpdataSetdataSite);
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(iRet);
                        }

                        //****************************** init_end.binのフォーマット　終了 ******************************

                        iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                    }
                    else
                    {
                        //指定されたファイルが不正のため、断念
                        iRet = DeviceCtrl.MakeDllRetCode(5006, 5052);
                        // A version outside 1 to 3 is rejected before any camera call is made, so
                        // nothing on the camera has changed.
                        throw new AdminConsoleException(iRet);
                    }
                }
                else
                {
                    //ファイルが存在しないので早々に立ち去れ！
                    iRet = DeviceCtrl.MakeDllRetCode(5006, 5028);
                    // Reached only when no file exists at uploadFileName, whether the path was
                    // given directly or chosen during the folder scan.
                    throw new AdminConsoleException(iRet);
                }
            }
            catch (AdminConsoleException ae)
            {
                Debug.WriteLine(ae.ToString());
                // Codes from the step helpers are wrapped in AdminConsoleException and come out
                // here unchanged. The return value of the rollback call is ignored, so the
                // original error code is kept.
                iRet = ae.ErrorCode;
                //FTPサーバを有効にしたままなら切り戻し
                if (bFtpServerOn) SetFTPserver(ipAddr, 0);
            }
            catch (Exception er)
            {
                Debug.WriteLine(er.ToString());
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
                // Unexpected exceptions such as IO, index or argument errors are all reported with
                // the single 5006/5002 code after the same FTP rollback.
                if (bFtpServerOn) SetFTPserver(ipAddr, 0);
            }

            //最終処理
            return iRet;
        }

        /// <summary>
        /// Fills in a missing address, port or credentials from this instance and then calls the
        /// three-argument UploadProperty. A null deviceProperty throws to the caller because the
        /// check is outside the try.
        /// </summary>
        public override int UploadProperty(SADeviceProperty deviceProperty)
        {
            if (null == deviceProperty)
            {
                throw new ArgumentNullException("deviceProperty");
            }

            InfoIpAddr ipAddrInfo;
            string deviceUserName;
            string devicePassword;
            int iErrInfo;

            try
            {
                ipAddrInfo = null;
                //GetValue()（GET関数）を使い結果を受け取る。結果が存在しなかった場合は前回の取得データを使用する。または、不許可を返す。
                object objDevVal = deviceProperty.GetValue((int)iDevCtrl.CamIndex.IpData);
                // When the property has no address data, a new InfoIpAddr is built from this
                // instance's IPv4Addr and m_nHttpPortNo.
                if (null == objDevVal)
                {
                    int iHttpPortNo = m_nHttpPortNo;
                    ipAddrInfo = new InfoIpAddr(IPv4Addr, iHttpPortNo);
                }
                else
                {
                    ipAddrInfo = (InfoIpAddr)objDevVal;
                    //IPv4アドレスが無いときはデフォルト(ｺﾝｽﾄﾗｸﾀでm_IPv4Addrにセットするから入り込む余地はないが。)
                    if (0 == ipAddrInfo.IpAddr)
                    {
                        // A zero address or port is filled in on the property's existing
                        // InfoIpAddr object, and that same object is then stored back with
                        // SetValue.
                        ipAddrInfo.IpAddr = IPv4Addr;
                    }

                    //ﾎﾟｰﾄ番号が無いときはデフォルト
                    if (ConstCommon.ZERO == ipAddrInfo.HttpPortNo)
                    {
                        int iHttpPortNo = m_nHttpPortNo;
                        ipAddrInfo.HttpPortNo = iHttpPortNo;
                    }
                }

                //結果を更新
                deviceProperty.SetValue((int)iDevCtrl.CamIndex.IpData, ipAddrInfo);

                //管理者名の取得
                deviceUserName = (string)deviceProperty.GetValue((int)iDevCtrl.CamIndex.AdminUserName);
                //バックアップとなる1回前の取得したものであった場合
                if (DEFINE.ON == string.IsNullOrEmpty(deviceUserName))
                {
                    // An empty or null user name or password from the property falls back to the
                    // instance's stored credentials; the fallback is not written back into the
                    // property.
                    deviceUserName = m_strAdminUserName;
                }

                //管理者パスワードの取得
                devicePassword = (string)deviceProperty.GetValue((int)iDevCtrl.CamIndex.AdminPassword);
                //バックアップとなる1回前の取得したものであった場合
                if (DEFINE.ON == string.IsNullOrEmpty(devicePassword))
                {
                    devicePassword = m_strAdminPassword;
                }
                //戻り値をAdminConsoleExceptionと合わせる
                iErrInfo = this.UploadProperty(deviceProperty, deviceUserName, devicePassword);
            }
            catch (System.Exception e)
            {
                // Any exception, including an invalid cast of a stored value, is logged and
                // returned as the 5006/5002 code.
                this.WriteAppLog(e);
                iErrInfo = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            
            // Returns the three-argument overload's code unchanged when no exception occurred.
            return iErrInfo;
        }

        /// <summary>
        /// Writes every CGI group of the camera property to the device. It needs a non-empty user
        /// name and password and a camera-type property; otherwise it returns the 5006/5001 code.
        /// Errors are logged to AppLog and returned, never thrown.
        /// </summary>
        public override int UploadProperty(SADeviceProperty deviceProperty, string strAdminUser, string strAdminPass)
        {
            // 戻り値
            int iErrInfo = 0;

            int iBit = 0;
            CgiCamInfo pWriteCgiInfo;

            PropCamera cameraDevProp = null;
            List<CGIText> cgiTextLines = null;
            CgiCamGroupKind pCamGroupKind = null;

            pCamGroupKind = null;

            pWriteCgiInfo = null;
            AdminConsoleException adminConsoleException = null;
            Exception e = null;
            string strIPv4Address = string.Empty;

            DateTime dtStart = DateTime.Now;
            TimeSpan tsHeartBeatCheckTime;

            try
            {
                // ConstCommon.ON compared with IsNullOrEmpty means both credentials must be
                // non-empty; any failed check falls to the else branch and the 5006/5001 code.
                if (ConstCommon.ON != string.IsNullOrEmpty(strAdminUser)
                    && ConstCommon.ON != string.IsNullOrEmpty(strAdminPass)
                    && null != deviceProperty)
                {
                    //PropCameraⅡの型と比較し、PropCameraⅡ（カメラ）でない時は以下の処理を行わない。
                    if (SystemAdmin.eSaDeviceKinds.Camera != deviceProperty.DeviceType)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                    }

                    // The cast relies on the DeviceType check above; a property that claims Camera
                    // but is another type throws InvalidCastException and ends in 5006/5002.
                    cameraDevProp = (PropCamera)deviceProperty;

                    strIPv4Address = ConvertIp.ToString(cameraDevProp.IpAddrInfo.IpAddr);
                    // A new HTTP session with upload timeouts replaces this.HttpCtrl on every
                    // call.
                    ProtocolHttp protocolHttp = new ProtocolHttp(cameraDevProp.IpAddrInfo.IpAddr, cameraDevProp.IpAddrInfo.HttpPortNo, strAdminUser, strAdminPass);
                    // This call replaces this.HttpCtrl with a new session on the property's
                    // address and port, so every later ExecCGIs in this method uses that session
                    // and its upload timeouts.
                    this.HttpCtrl = protocolHttp;
                    protocolHttp.TimeoutSend = GetTimeoutUploadCgi(eCommTyps.Send);
                    this.HttpCtrl.TimeoutRecv = GetTimeoutUploadCgi(eCommTyps.Recv);

                    // CgiCamTextに書き込むCGIテキスト行を格納するキュー。
                    cgiTextLines = new List<CGIText>();
                    pCamGroupKind = null;
                    bool bReboot = false;
                    // m_CgiCamGroupKindTable is filled elsewhere; if it is null, Count throws and
                    // the call ends with the 5006/5002 code. Groups and the entries in each group
                    // are written in table order.
                    int nCgiCamGroupKind = m_CgiCamGroupKindTable.Count;
                    for (int i = 0; i < nCgiCamGroupKind; ++i)
                    {
                        pCamGroupKind = m_CgiCamGroupKindTable[i];

                        int nGroupList = m_CgiCamGroupKindTable[i].GroupList.Length;
                        pWriteCgiInfo = null;
                        for (int ii = 0; ii < nGroupList; ++ii)
                        {
                            // Each entry starts with 10 retries at 1000 ms; the direct-send path
                            // below changes these values before its first attempt.
                            HttpCtrl.RetryCnt = 10;
                            HttpCtrl.RetryInterval = 1000;
                            pWriteCgiInfo = pCamGroupKind.GroupList[ii];
                            cgiTextLines.Clear();
                            // The list is cleared before each entry, so cgiTextLines holds only
                            // the lines built for the current CgiCamInfo.
                            iBit = pWriteCgiInfo.CreateCGITexts(cameraDevProp, ref cgiTextLines);
                            // Results 0 and 6 are both accepted as success; 17 maps to detail 5050
                            // and any other value to 5042, each combined with the entry's
                            // ErrorClass.
                            if (0 != iBit && 6 != iBit)
                            {
                                if (17 == iBit)
                                {
                                    //更新不要が返ってきた場合
                                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)pWriteCgiInfo.ErrorClass, 5050));
                                }
                                else
                                {
                                    //それ以上の場合はその他のエラー
                                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)pWriteCgiInfo.ErrorClass, 5042));
                                }
                            }
                            //CGIファイル生成の結果、CGIテキストが1件もできなかった場合は、カメラへの書き込みを行わない。
                            if (ConstCommon.ZERO >= cgiTextLines.Count)
                            {
                                // An entry that produced no lines is skipped entirely, so it
                                // neither sends anything nor changes the pending reboot flag.
                                continue;
                            }
                            //エンコーダ共有CGIかどうかを判断する。
                            if (ConstCommon.ON == IsIntegrateCGI(pWriteCgiInfo.CGIType))
                            {
                                //エンコーダ共有CGIの場合はエンコーダCGIのメンバを更新するだけ。
                                this.Lock(DeviceCtrl.LockKids.FieldMember, true);
                                //エンコーダ共通CGIが存在するかチェック
                                if (false == m_EncoderCommonCGIs.ContainsKey(cameraDevProp.IpAddrInfo.IpAddr))
                                {
                                    //エンコーダ共有CGIが存在しない場合は生成する。
                                    m_EncoderCommonCGIs.Add(cameraDevProp.IpAddrInfo.IpAddr, new CGIEncoderCommon(cameraDevProp.ModelNo, cameraDevProp.IpAddrInfo, strAdminUser, strAdminPass));
                                }
                                //対応した文字列をエンコーダ共有CGIに追加する。
                                m_EncoderCommonCGIs[cameraDevProp.IpAddrInfo.IpAddr].AddCGITexts(pWriteCgiInfo.CGIType, cgiTextLines);
                                // Shared CGIs are not sent here; their lines are added under the
                                // FieldMember lock to the CGIEncoderCommon for this IP address,
                                // which is created on first use with the property's model, address
                                // and credentials.
                                this.Lock(DeviceCtrl.LockKids.FieldMember, false);
                            }
                            else
                            {
                                // 作成したCGIコマンドをカメラへPOSTする。
                                //set.cgiのアクセス回数を0回にする
                                HttpCtrl.RetryCnt = 0;
                                // The first attempt uses no retries, so a failure is reported at
                                // once and can go through the retry path below.
                                HttpCtrl.RetryInterval = 0;
                                // A success here needs no retry; if the entry has RebootAlways
                                // set, this call waits for the camera to restart before the next
                                // entry is sent.
                                iBit = ExecCGIs(DeviceCtrl.HttpMethods.Post, this.HttpCtrl, cgiTextLines);
                                if (DEFINE.ON == DeviceCtrl.IsSuccess(iBit))
                                {
                                    //カメラに書き込む項目の中で、即時反映されず再起動が必要なカメラ設定値を書き換えた場合について、以下のような処理を行う。
                                    //　・エンコーダがエンコード動作中の場合
                                    //　　↓
                                    //　・エンコード動作を停止したあと、カメラ設定値を書き換えるためのCGIを実行する
                                    //　　↓
                                    //　・CGI実行後、再起動を実施する。

                                    if (ConstCommon.ON == pWriteCgiInfo.RebootAlways)
                                    {
                                        WaitForReboot();
                                    }
                                }
                                else
                                {
                                    //set.cgiでstopを使うことでマルチキャストの多重送出状態からの脱出を試みるため、
                                    //set.cgiのアクセス回数を多めにする必要がある。
                                    if (2023 != DeviceCtrl.GetDllErrDetail(iBit)
                                        && 14 != DeviceCtrl.GetDllErrDetail(iBit)
                                        && 15 != DeviceCtrl.GetDllErrDetail(iBit)
                                        && 3 != DeviceCtrl.GetDllErrDetail(iBit)
                                        && 4 != DeviceCtrl.GetDllErrDetail(iBit)
                                        && 8 != DeviceCtrl.GetDllErrDetail(iBit))
                                    {
                                        // Only details 2023, 14, 15, 3, 4 and 8 lead to a retry;
                                        // any other detail ends the upload with that detail and
                                        // the entry's ErrorClass.
                                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)pWriteCgiInfo.ErrorClass, DeviceCtrl.GetDllErrDetail(iBit)));
                                    }

                                    // A reboot left pending by an earlier entry is carried out
                                    // only here, before the retry. For example, if entry A has
                                    // RebootAfterExecute set and entry B fails with detail 14, the
                                    // wait runs before B is sent again.
                                    if (ConstCommon.ON == bReboot)
                                    {
                                        WaitForReboot();
                                        bReboot = DEFINE.OFF;
                                    }
                                    //カメラ書込み処理。
                                    HttpCtrl.RetryCnt = 10;
                                    HttpCtrl.RetryInterval = 1000;
                                    // The retry uses 10 attempts at 1000 ms; a second failure
                                    // throws with the detail from this attempt.
                                    iBit = ExecCGIs(DeviceCtrl.HttpMethods.Post, this.HttpCtrl, cgiTextLines);
                                    if (DeviceCtrl.IsSuccess(iBit))
                                    {
                                        if (ConstCommon.ON == pWriteCgiInfo.RebootAlways)
                                        {
                                            WaitForReboot();
                                        }
                                    }
                                    else
                                    {
                                        // The detail from this second attempt replaces the one
                                        // from the first attempt in the returned code.
                                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)pWriteCgiInfo.ErrorClass, DeviceCtrl.GetDllErrDetail(iBit)));
                                    }
                                }
                                //再起動処理
                                if (DEFINE.ON != bReboot)
                                {
                                    // The flag is taken from the entry only when no reboot is
                                    // pending, so an earlier pending reboot is never cleared by a
                                    // later entry whose RebootAfterExecute is false.
                                    bReboot = pWriteCgiInfo.RebootAfterExecute;
                                }
                            }
                        }
                    }

                    // Reached only when every entry was queued, skipped or sent successfully.
                    iErrInfo = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }
                else
                {
                    //PropCameraⅡ未設定の場合はエラー
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                }
            }
            catch (AdminConsoleException ae)
            {
                adminConsoleException = ae;
                SharedInstance.AppLog.Write(adminConsoleException.ToString());
                // Codes from the checks and the send failures above are returned as thrown; the
                // exception text goes to AppLog.
                iErrInfo = adminConsoleException.ErrorCode;
            }
            catch (Exception er)
            {
                e = er;
                SharedInstance.AppLog.Write(e.ToString());
                // Any other exception, such as a null table or a failed cast, is logged and mapped
                // to the 5006/5002 code.
                iErrInfo = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                string strResult;
                // The result word depends only on iErrInfo, which the catch blocks have already
                // set, so the timing line reflects the code that is returned.
                if (ConstCommon.ON == DeviceCtrl.IsSuccess(iErrInfo))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }

                // The elapsed time runs from method entry to this point, including any reboot
                // waits; Debug.WriteLine writes it only in debug builds.
                tsHeartBeatCheckTime = DateTime.Now - dtStart;
                Debug.WriteLine(string.Format("【所要時間】カメラ設定のアップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsHeartBeatCheckTime.TotalSeconds, strIPv4Address, strResult));
            }
            return iErrInfo;
        }
        /// <summary>
        /// Uses the same default-filling steps as UploadProperty(SADeviceProperty): the address and
        /// port are fixed in place on the property, empty credentials fall back to the instance
        /// values, and then the three-argument UploadPropertyForEasySetting is called.
        /// </summary>
        public override int UploadPropertyForEasySetting(SADeviceProperty deviceProperty)
        {
            if (null == deviceProperty)
            {
                throw new ArgumentNullException("deviceProperty");
            }

            InfoIpAddr ipAddrInfo;
            string deviceUserName;
            string devicePassword;
            int iErrInfo;

            try
            {
                ipAddrInfo = null;
                //GetValue()（GET関数）を使い結果を受け取る。結果が存在しなかった場合は前回の取得データを使用する。または、不許可を返す。
                object objDevVal = deviceProperty.GetValue((int)iDevCtrl.CamIndex.IpData);
                // A missing address entry is replaced by a new InfoIpAddr built from IPv4Addr and
                // m_nHttpPortNo, which SetValue then stores on the property.
                if (null == objDevVal)
                {
                    int iHttpPortNo = m_nHttpPortNo;
                    ipAddrInfo = new InfoIpAddr(IPv4Addr, iHttpPortNo);
                }
                else
                {
                    ipAddrInfo = (InfoIpAddr)objDevVal;
                    //IPv4アドレスが無いときはデフォルト(ｺﾝｽﾄﾗｸﾀでm_IPv4Addrにセットするから入り込む余地はないが。)
                    if (0 == ipAddrInfo.IpAddr)
                    {
                        ipAddrInfo.IpAddr = IPv4Addr;
                    }

                    //ﾎﾟｰﾄ番号が無いときはデフォルト
                    if (ConstCommon.ZERO == ipAddrInfo.HttpPortNo)
                    {
                        int iHttpPortNo = m_nHttpPortNo;
                        ipAddrInfo.HttpPortNo = iHttpPortNo;
                    }
                }

                //結果を更新
                deviceProperty.SetValue((int)iDevCtrl.CamIndex.IpData, ipAddrInfo);

                //管理者名の取得
                deviceUserName = (string)deviceProperty.GetValue((int)iDevCtrl.CamIndex.AdminUserName);
                //バックアップとなる1回前の取得したものであった場合
                if (DEFINE.ON == string.IsNullOrEmpty(deviceUserName))
                {
                    deviceUserName = m_strAdminUserName;
                }

                //管理者パスワードの取得
                devicePassword = (string)deviceProperty.GetValue((int)iDevCtrl.CamIndex.AdminPassword);
                //バックアップとなる1回前の取得したものであった場合
                if (DEFINE.ON == string.IsNullOrEmpty(devicePassword))
                {
                    devicePassword = m_strAdminPassword;
                }
                //戻り値をAdminConsoleExceptionと合わせる
                iErrInfo = this.UploadPropertyForEasySetting(deviceProperty, deviceUserName, devicePassword);
            }
            catch (System.Exception e)
            {
                // As in UploadProperty, any exception in the filling steps or the call is logged
                // and turned into the 5006/5002 code; a null deviceProperty is thrown before this
                // try is entered.
                this.WriteAppLog(e);
                iErrInfo = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }

            // Returns the easy-setting overload's code unchanged when no exception occurred.
            return iErrInfo;
        }
    }
}
