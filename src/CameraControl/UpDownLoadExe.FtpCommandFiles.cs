/*
 * Runs the per-unit step of uploading settings to, or downloading them from, a set of camera units
 * indexed by `kiki`. `exe_camera_check` walks the checked units by their `mode` value. It starts
 * transfers and, when `st_mode` is 1, prepares upload data through `load_upload_data`. It then
 * finalises units left in mode -1. `set_FTP_file` and its model-specific variants fill per-unit
 * arrays with file names on the camera side (`SetUpOLD_CM`, `SetUpNEW_CM`) and the PC side
 * (`SetUpOLD_PC`, `SetUpNEW_PC`). `load_upload_data` and `SaveFTPdat` then join these PC names
 * onto `FILEPATH[kiki]`. The unit index is the shared key into every array, so a unit's names must
 * be set before its settings file is written or copied.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using System.Net.Sockets;

using System.Runtime.CompilerServices;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class UpDownLoadExe : IDisposable
    {
        #region DV接続したカメラの設定を更新(exe_camera_check)
        /// <summary>
        /// Returns 0 when at least one checked unit was counted as active and -1 when none was. If
        /// `up_down_start` fails, its negative value is returned at once. Callers can therefore
        /// tell "work still going" (0) from "nothing left" (-1) from an error (any other negative
        /// value).
        /// </summary>
        int exe_camera_check()
        {
            // Always true, so the test below only checks whether `IsSuccess` returned true for the
            // unit's error value.
            bool bCommFlg = true;
            int i;
            int ret1;
            int nCount = 0;

            // Counts the checked units that are starting (mode 0) or are in any mode other than -1,
            // -2 and 1. That count decides the return value.
            for (i = 0; i < kiki_num; i++)
            {
                if (((SaCamStdafx2.ether_cam)[i]).check == true)
                {
                    switch (mode[i])
                    {
                        //開始
                        case 0:
                            nCount++;
                            // A negative result ends the whole pass right away. Units later in the
                            // array are not visited, and the second loop that finalises mode -1
                            // units does not run in this call.
                            ret1 = up_down_start(i);
                            if (ret1 < 0) return ret1;
                            // Upload data is prepared only when `st_mode` is 1 and `xUpDnMode` is
                            // not 1. With `xUpDnMode` 1 the unit is started without writing a new
                            // settings file here.
                            if (st_mode == 1 && xUpDnMode != 1)
                            {
                                load_upload_data(i);
                            }
                            break;
                        //identify
                        case -1:
                            // Modes -1, -2 and 1 are deliberately not counted, so a pass where
                            // every checked unit is in one of these modes makes the method return
                            // -1.
                            break;
                        //finished
                        case -2:
                            break;
                        //また何かやっているか弾く
                        case 1:
                            break;
                        default:
                            nCount++;
                            break;
                    }
                }
            }

            // Runs after the first loop. Any unit still in mode -1 is finalised once: its
            // downloaded data is saved only when `st_mode` is 0 and its error value reports
            // success.
            for (i = 0; i < kiki_num; i++)
            {
                if (((SaCamStdafx2.ether_cam)[i]).check == true && mode[i] == -1)
                {
                    //通信が成功していたら
                    if (st_mode == 0 && bCommFlg == DeviceCtrl.IsSuccess(((SaCamStdafx2.ether_cam)[i]).error))
                    {
                        save_download_data(i);
                    }
                    // Set to -2 whether or not the save ran or the transfer succeeded. The unit is
                    // not picked up by this loop again, and the first loop no longer counts it.
                    mode[i] = -2;
                }
            }

            // Bitwise complement of -1 is 0, so `ret` becomes 0 when `nCount` is non-zero and
            // stays -1 otherwise.
            int ret = -1;
            if (nCount != 0) ret = ~ret;

            return ret;
        }
        #endregion    

        #region FTPコマンドファイルをPCに保存
        /// <summary>
        /// Marshalled as a one-byte boolean. The result is false only when `st_mode` is 0,
        /// `xUpDnMode` is 1 and the delete or copy throws; every other path returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SaveFTPdat(int kiki)
        {
            if (st_mode == 0)
            {
                if (xUpDnMode == 1)
                {
                    String sNewFileName;
                    String sCopySrc;

                    // Example: with a saved name of "cam01.csv" and a folder path P from
                    // `GetStrPath`, the destination is P\cam01.dat. `Replace` changes every ".csv"
                    // in the name, not just a trailing one.
                    sNewFileName = xsaCamControl.GetStrPath(kiki) + "\\" + sSaveFileName[kiki].Replace(".csv", ".dat");
                    // The source is the PC-side new file name from `set_FTP_file*`, appended to
                    // `FILEPATH[kiki]` with no separator added. The names for this unit must
                    // already be set.
                    sCopySrc = FILEPATH[kiki] + SetUpNEW_PC[kiki];

                    try
                    {
                        // `File.Delete` does not throw when the file is absent, and `Copy`
                        // overwrites anyway. Any exception from either call, such as a missing
                        // source or a locked destination, is turned into a false result.
                        System.IO.File.Delete(sNewFileName);
                        System.IO.File.Copy(sCopySrc, sNewFileName, true);
                    }
                    catch (System.Exception)
                    {
                        return false;
                    }
                }
                return true;
            }
            return true;
        }
        #endregion
        #region FTPコマンドファイル名の識別
        /*----------------------------------------
         * モデル・バージョンでファイル名を切分ける
         *----------------------------------------*/
        void set_FTP_file(int kiki)
        {

            // `tmpPath` is empty, so every name below has nothing inserted before its extension.
            // For unit 2 and `cam_inf` 1 this gives SetUpOLD_PC "2system.cfg", SetUpNEW_PC
            // "2np244setup.dat" and SetUpTMP "temp.$$$".
            string tmpPath = "";
            // The unit index is prefixed to every PC-side name, so units sharing the same
            // `FILEPATH` folder get distinct local file names. The camera-side names carry no
            // prefix.
            string Kiki = Convert.ToString(kiki);

            SetUpTMP[kiki] = "temp" + tmpPath + ".$$$";

            // For `cam_inf` 3 the file chosen depends on the model number: the `NW48` type, model
            // 4, or any other model.
            if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 3)  //NS202
            {
                if (SaCamStdafx2.get_ModelNo(kiki) == (int)EtherCamType.NW48)   //NW484
                {
                    SetUpOLD_CM[kiki] = "system.cfg";
                    SetUpNEW_CM[kiki] = "nw484setup.dat";
                    SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                    SetUpNEW_PC[kiki] = Kiki + "nw484setup" + tmpPath + ".dat";
                }
                else if (SaCamStdafx2.get_ModelNo(kiki) == 4) //NS202A
                {
                    SetUpOLD_CM[kiki] = "system.cfg";
                    SetUpNEW_CM[kiki] = "ns202asetup.dat";
                    SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                    SetUpNEW_PC[kiki] = Kiki + "ns202asetup" + tmpPath + ".dat";
                }
                else
                {
                    SetUpOLD_CM[kiki] = "system.cfg";
                    SetUpNEW_CM[kiki] = "ns202setup.dat";
                    SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                    SetUpNEW_PC[kiki] = Kiki + "ns202setup" + tmpPath + ".dat";
                }
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 1) //NP244
            {
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "np244setup.dat";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "np244setup" + tmpPath + ".dat";
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 2) //NP1000
            {
                // For `cam_inf` 2 the old and new names are the same file, both on the camera and
                // on the PC.
                SetUpOLD_CM[kiki] = "np1000setup.dat";
                SetUpNEW_CM[kiki] = "np1000setup.dat";
                SetUpOLD_PC[kiki] = Kiki + "np1000setup" + tmpPath + ".dat";
                SetUpNEW_PC[kiki] = Kiki + "np1000setup" + tmpPath + ".dat";
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 0)  //CoBoe
            {
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "nf284setup.dat";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "nf284setup" + tmpPath + ".dat";
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 12)  //NT304
            {
                // For `cam_inf` 12 both the old and the new name are "system.cfg", with the unit
                // prefix on the PC side.
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "system.cfg";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 8)  //NAPOLI
            {
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "nf302setup.dat";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "nf302setup" + tmpPath + ".dat";
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 10)  //NAPOLI2
            {
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "np502setup.dat";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "np502setup" + tmpPath + ".dat";
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 6)  //NS950
            {
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "ns950setup.dat";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "ns950setup" + tmpPath + ".dat";
            }
            else
            {
                // Any `cam_inf` not listed leaves all four names empty, while `SetUpTMP` is still
                // set. A later save to `FILEPATH[kiki]` plus the new PC name would then use the
                // bare folder path.
                SetUpOLD_CM[kiki] = "";
                SetUpNEW_CM[kiki] = "";
                SetUpOLD_PC[kiki] = "";
                SetUpNEW_PC[kiki] = "";
            }
        }

        /// <summary>
        /// Chooses names by model first, then by the first character of the camera version string.
        /// For example, "1.05" gives 1, which is below 2, so ns202setup.dat is used; "2.10" selects
        /// ns202asetup.dat. An empty version string makes `Substring` throw, and a non-digit first
        /// character makes `Convert.ToInt32` throw.
        /// </summary>
        void set_FTP_file_202(int kiki)
        {

            string tmpPath = "";
            string Kiki = Convert.ToString(kiki);

            SetUpTMP[kiki] = "temp" + tmpPath + ".$$$";

            // The `NW48` model check comes first, so such a unit gets nw484setup.dat whatever its
            // version.
            if (SaCamStdafx2.get_ModelNo(kiki) == (int)EtherCamType.NW48)   //NW484
            {
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "nw484setup.dat";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "nw484setup" + tmpPath + ".dat";
            }
            else if (Convert.ToInt32(SaCamStdafx2.get_ss_camVersion(kiki).Substring(0, 1)) < 2)     //Ver1.xx
            {
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "ns202setup.dat";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "ns202setup" + tmpPath + ".dat";
            }
            else                                                                                    //Ver2.xx
            {
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "ns202asetup.dat";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "ns202asetup" + tmpPath + ".dat";
            }
        }

        /// <summary>
        /// Both version branches assign the same nf302setup names. The version string is still
        /// parsed, so an empty or non-numeric version throws before any name is set.
        /// </summary>
        void set_FTP_file_302(int kiki)
        {

            string tmpPath = "";
            string Kiki = Convert.ToString(kiki);

            SetUpTMP[kiki] = "temp" + tmpPath + ".$$$";

            if (Convert.ToInt32(SaCamStdafx2.get_ss_camVersion(kiki).Substring(0, 1)) < 2)     //Ver1.xx
            {
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "nf302setup.dat";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "nf302setup" + tmpPath + ".dat";
            }
            else                                                                                    //Ver2.xx
            {
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "nf302setup.dat";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "nf302setup" + tmpPath + ".dat";
            }
        }

        /// <summary>
        /// Sets the np502setup names with no version test. The version is fetched, but its value is
        /// not used for the names.
        /// </summary>
        void set_FTP_file_502(int kiki)
        {

            string tmpPath = "";
            string Kiki = Convert.ToString(kiki);

            SetUpTMP[kiki] = "temp" + tmpPath + ".$$$";

            SaCamStdafx2.get_ss_camVersion(kiki);

            SetUpOLD_CM[kiki] = "system.cfg";
            SetUpNEW_CM[kiki] = "np502setup.dat";
            SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
            SetUpNEW_PC[kiki] = Kiki + "np502setup" + tmpPath + ".dat";
        }

        /// <summary>
        /// As with the 302 variant, both version branches produce ns950setup names, and parsing the
        /// first character of the version can throw on an empty or non-digit string.
        /// </summary>
        void set_FTP_file_950(int kiki)
        {

            string tmpPath = "";
            string Kiki = Convert.ToString(kiki);

            SetUpTMP[kiki] = "temp" + tmpPath + ".$$$";

            if (Convert.ToInt32(SaCamStdafx2.get_ss_camVersion(kiki).Substring(0, 1)) < 2)     //Ver1.xx
            {
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "ns950setup.dat";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "ns950setup" + tmpPath + ".dat";
            }
            else                                                                                    //Ver2.xx
            {
                SetUpOLD_CM[kiki] = "system.cfg";
                SetUpNEW_CM[kiki] = "ns950setup.dat";
                SetUpOLD_PC[kiki] = Kiki + "system" + tmpPath + ".cfg";
                SetUpNEW_PC[kiki] = Kiki + "ns950setup" + tmpPath + ".dat";
            }
        }
        #endregion
        #region データの加工
        /// <summary>
        /// Returns -1 when `CamExist` reports no camera for this unit and type; otherwise returns
        /// 0, including for `cam_inf` values with no branch. Each model branch does the same steps
        /// through its own settings class: store the FTP server flag, clear time regulation when
        /// `xsaRecControl` is non-null, assign the checksum field, save the settings file, convert
        /// the speed, record the old speed and change mode. Only the NS202 and NS950 branches set
        /// file names here; the others write to whatever `SetUpNEW_PC[kiki]` already holds.
        /// </summary>
        int load_upload_data(int kiki)
        {
            if (!xsaCamControl.CamExist(kiki, SaCamStdafx2.ether_cam[kiki].cam_inf))
                return -1;

            if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 3)  //NS202
            {
                // Must come before the save below, which builds its target path from
                // `SetUpNEW_PC[kiki]`.
                set_FTP_file_202(kiki);

                // Any non-zero server value is stored as "1", so the string flag is strictly "0"
                // or "1".
                if (Ns202CameraExtensions.get_sysD202_uhFtpserver(kiki) == 0) iFtpServer[kiki] = "0";
                else iFtpServer[kiki] = "1";

                if (xsaRecControl != null)
                {
                    Ns202CameraExtensions.put_ucTimeRegulation_202(kiki, 0);
                }
                Ns202CameraExtensions.ulCheckSum_202 = kiki;
                Ns202CameraExtensions.Save_tp_sysData_202((FILEPATH[kiki] + SetUpNEW_PC[kiki]), kiki, 3);

                // Raw values 2 to 5 keep their number as a string, and every other value,
                // including 0, 1 or anything above 5, becomes "1". For example, 4 gives "4" and 7
                // gives "1".
                if (Ns202CameraExtensions.get_ucCrspSpeed_202(kiki) == 5) giSpeed[kiki] = "5";
                else if (Ns202CameraExtensions.get_ucCrspSpeed_202(kiki) == 4) giSpeed[kiki] = "4";
                else if (Ns202CameraExtensions.get_ucCrspSpeed_202(kiki) == 3) giSpeed[kiki] = "3";
                else if (Ns202CameraExtensions.get_ucCrspSpeed_202(kiki) == 2) giSpeed[kiki] = "2";
                else giSpeed[kiki] = "1";

                giSpeed_old[kiki] = Convert.ToString(Ns202CameraExtensions.get_giSpeed_202(kiki));

                // `xUpDnMode` 1 moves the unit to mode 3 and resets its retry count; otherwise it
                // moves to mode 14. The mode numbers differ by model: NT304 uses 3 or 11, NP244
                // and CoBoe 2 or 7, NP1000 2 or 8, and the NAPOLI, NAPOLI2 and NS950 branches 3 or
                // 13.
                if (xUpDnMode == 1)
                {
                    ChangeModeNo(kiki, 3, 0);
                    retry[kiki] = 0;
                }
                else
                    ChangeModeNo(kiki, 14, 0);
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 12)  //NT304
            {
                if (CamNT304Ext.get_sysD304_uhFtpserver(kiki) == 0) iFtpServer[kiki] = "0";
                else iFtpServer[kiki] = "1";

                if (xsaRecControl != null)
                {
                    CamNT304Ext.put_ucTimeRegulation_304(kiki, 0);
                }
                CamNT304Ext.ulCheckSum_304 = kiki;
                CamNT304Ext.Save_tp_sysData_304((FILEPATH[kiki] + SetUpNEW_PC[kiki]), kiki, 12);
                // NT304 writes a second set of data using only the folder path, after the main
                // settings file.
                CamNT304Ext.Save_tp_sysData_304_ETC(FILEPATH[kiki], kiki, 12);

                if (CamNT304Ext.get_ucCrspSpeed_304(kiki) == 5) giSpeed[kiki] = "5";
                else if (CamNT304Ext.get_ucCrspSpeed_304(kiki) == 4) giSpeed[kiki] = "4";
                else if (CamNT304Ext.get_ucCrspSpeed_304(kiki) == 3) giSpeed[kiki] = "3";
                else if (CamNT304Ext.get_ucCrspSpeed_304(kiki) == 2) giSpeed[kiki] = "2";
                else giSpeed[kiki] = "1";

                giSpeed_old[kiki] = Convert.ToString(CamNT304Ext.get_giSpeed_304(kiki));

                if (xUpDnMode == 1)
                {
                    ChangeModeNo(kiki, 3, 0);
                    retry[kiki] = 0;
                }
                else
                    ChangeModeNo(kiki, 11, 0);
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 1)  //NP244
            {
                if (CamNS244Ext.get_sysD244_uhFtpserver(kiki) == 0) iFtpServer[kiki] = "0";
                else iFtpServer[kiki] = "1";

                if (xsaRecControl != null)
                {
                    CamNS244Ext.put_ucTimeRegulation_244(kiki, 0);
                }
                CamNS244Ext.ulCheckSum_244 = kiki;
                CamNS244Ext.Save_tp_sysData_244((FILEPATH[kiki] + SetUpNEW_PC[kiki]), kiki, 1);

                if (CamNS244Ext.get_ucCrspSpeed_244(kiki) == 5) giSpeed[kiki] = "5";
                else if (CamNS244Ext.get_ucCrspSpeed_244(kiki) == 4) giSpeed[kiki] = "4";
                else if (CamNS244Ext.get_ucCrspSpeed_244(kiki) == 3) giSpeed[kiki] = "3";
                else if (CamNS244Ext.get_ucCrspSpeed_244(kiki) == 2) giSpeed[kiki] = "2";
                else giSpeed[kiki] = "1";

                giSpeed_old[kiki] = Convert.ToString(CamNS244Ext.get_giSpeed_244(kiki));

                if (xUpDnMode == 1)
                {
                    ChangeModeNo(kiki, 2, 0);
                    retry[kiki] = 0;
                }
                else
                    ChangeModeNo(kiki, 7, 0);
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 0)  //CoBoe
            {
                if (CamNF284Ext.get_sysD284_uhFtpserver(kiki) == 0) iFtpServer[kiki] = "0";
                else iFtpServer[kiki] = "1";

                if (xsaRecControl != null)
                {
                    CamNF284Ext.put_ucTimeRegulation_284(kiki, 0);
                }
                CamNF284Ext.ulCheckSum_284 = kiki;
                // Unlike the other models, the CoBoe save takes no camera type argument.
                CamNF284Ext.Save_tp_sysData_284((FILEPATH[kiki] + SetUpNEW_PC[kiki]), kiki);


                if (CamNF284Ext.get_ucCrspSpeed_284(kiki) == 5) giSpeed[kiki] = "5";
                else if (CamNF284Ext.get_ucCrspSpeed_284(kiki) == 4) giSpeed[kiki] = "4";
                else if (CamNF284Ext.get_ucCrspSpeed_284(kiki) == 3) giSpeed[kiki] = "3";
                else if (CamNF284Ext.get_ucCrspSpeed_284(kiki) == 2) giSpeed[kiki] = "2";
                else giSpeed[kiki] = "1";

                giSpeed_old[kiki] = Convert.ToString(CamNF284Ext.get_giSpeed_284(kiki));

                if (xUpDnMode == 1)
                {
                    ChangeModeNo(kiki, 2, 0);
                    retry[kiki] = 0;
                }
                else
                    ChangeModeNo(kiki, 7, 0);
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 2)  //NP1000
            {
                // NP1000 clears its time adjustment through a differently named setter from the
                // other models.
                if (xsaRecControl != null)
                {
                    CamNP1000Ext.put_ubTimeAdjust_100(kiki, 0);
                }
                CamNP1000Ext.ulCheckSum_100 = kiki;
                CamNP1000Ext.Save_tp_sysData_100((FILEPATH[kiki] + SetUpNEW_PC[kiki]), kiki, 2);

                // NP1000 maps speed in reverse: raw 2 gives "5", 3 gives "4", 4 gives "3", 5 gives
                // "2", and anything else gives "1". For example, a raw value of 3 is stored as
                // "4".
                if (CamNP1000Ext.get_ucCrspSpeed_100(kiki) == 2) giSpeed[kiki] = "5";
                else if (CamNP1000Ext.get_ucCrspSpeed_100(kiki) == 3) giSpeed[kiki] = "4";
                else if (CamNP1000Ext.get_ucCrspSpeed_100(kiki) == 4) giSpeed[kiki] = "3";
                else if (CamNP1000Ext.get_ucCrspSpeed_100(kiki) == 5) giSpeed[kiki] = "2";
                else giSpeed[kiki] = "1";

                giSpeed_old[kiki] = Convert.ToString(CamNP1000Ext.get_Z_giSpeed_100(kiki));

                // For NP1000 the FTP server flag is read after the file is saved, while the other
                // branches read it first.
                if (CamNP1000Ext.get_sysD100_uhFtpserver(kiki) == 0) iFtpServer[kiki] = "0";
                else iFtpServer[kiki] = "1";

                if (xUpDnMode == 1)
                {
                    ChangeModeNo(kiki, 2, 0);
                    retry[kiki] = 0;
                }
                else
                    ChangeModeNo(kiki, 8, 0);
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 8)  //NAPOLI
            {
                if (CamNF302Ext.get_sysD302_uhFtpserver(kiki) == 0) iFtpServer[kiki] = "0";
                else iFtpServer[kiki] = "1";

                if (xsaRecControl != null)
                {
                    CamNF302Ext.put_ucTimeRegulation_302(kiki, 0);
                }
                CamNF302Ext.ulCheckSum_302 = kiki;
                CamNF302Ext.Save_tp_sysData_302((FILEPATH[kiki] + SetUpNEW_PC[kiki]), kiki, 8);

                if (CamNF302Ext.get_ucCrspSpeed_302(kiki) == 5) giSpeed[kiki] = "5";
                else if (CamNF302Ext.get_ucCrspSpeed_302(kiki) == 4) giSpeed[kiki] = "4";
                else if (CamNF302Ext.get_ucCrspSpeed_302(kiki) == 3) giSpeed[kiki] = "3";
                else if (CamNF302Ext.get_ucCrspSpeed_302(kiki) == 2) giSpeed[kiki] = "2";
                else giSpeed[kiki] = "1";

                giSpeed_old[kiki] = Convert.ToString(CamNF302Ext.get_giSpeed_302(kiki));

                if (xUpDnMode == 1)
                {
                    ChangeModeNo(kiki, 3, 0);
                    retry[kiki] = 0;
                }
                else
                    ChangeModeNo(kiki, 13, 0);
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 10)  //NAPOLI2
            {
                if (CamNP502Ext.get_sysD502_uhFtpserver(kiki) == 0) iFtpServer[kiki] = "0";
                else iFtpServer[kiki] = "1";

                if (xsaRecControl != null)
                {
                    CamNP502Ext.put_ucTimeRegulation_502(kiki, 0);
                }
                CamNP502Ext.ulCheckSum_502 = kiki;
                CamNP502Ext.Save_tp_sysData_502((FILEPATH[kiki] + SetUpNEW_PC[kiki]), kiki, 10);

                if (CamNP502Ext.get_ucCrspSpeed_502(kiki) == 5) giSpeed[kiki] = "5";
                else if (CamNP502Ext.get_ucCrspSpeed_502(kiki) == 4) giSpeed[kiki] = "4";
                else if (CamNP502Ext.get_ucCrspSpeed_502(kiki) == 3) giSpeed[kiki] = "3";
                else if (CamNP502Ext.get_ucCrspSpeed_502(kiki) == 2) giSpeed[kiki] = "2";
                else giSpeed[kiki] = "1";

                giSpeed_old[kiki] = Convert.ToString(CamNP502Ext.get_giSpeed_502(kiki));

                if (xUpDnMode == 1)
                {
                    ChangeModeNo(kiki, 3, 0);
                    retry[kiki] = 0;
                }
                else
                    ChangeModeNo(kiki, 13, 0);
            }
            else if (((SaCamStdafx2.ether_cam)[kiki]).cam_inf == 6)  //NS950
            {
                set_FTP_file_950(kiki);

                if (Ns950Settings.get_sysD950_uhFtpserver(kiki) == 0) iFtpServer[kiki] = "0";
                else iFtpServer[kiki] = "1";

                if (xsaRecControl != null)
                {
                    Ns950Settings.put_ucTimeRegulation_950(kiki, 0);
                }
                Ns950Settings.ulCheckSum_950 = kiki;
                Ns950Settings.Save_tp_sysData_950((FILEPATH[kiki] + SetUpNEW_PC[kiki]), kiki, 6);

                if (Ns950Settings.get_ucCrspSpeed_950(kiki) == 5) giSpeed[kiki] = "5";
                else if (Ns950Settings.get_ucCrspSpeed_950(kiki) == 4) giSpeed[kiki] = "4";
                else if (Ns950Settings.get_ucCrspSpeed_950(kiki) == 3) giSpeed[kiki] = "3";
                else if (Ns950Settings.get_ucCrspSpeed_950(kiki) == 2) giSpeed[kiki] = "2";
                else giSpeed[kiki] = "1";

                giSpeed_old[kiki] = Convert.ToString(Ns950Settings.get_giSpeed_950(kiki));

                if (xUpDnMode == 1)
                {
                    ChangeModeNo(kiki, 3, 0);
                    retry[kiki] = 0;
                }
                else
                    ChangeModeNo(kiki, 13, 0);
            }
            // Reached for every unit that passed the existence check, whether or not a model
            // branch matched.
            return 0;
        }        
        #endregion
    }
}
