/*
 * Loads upload data for camera index c from its setup file, runs a per-model CSV load through
 * SetupCsv, then writes the setup back and records the speed, FTP-server and mode values used by
 * the next upload or download step. The model is chosen by ether_cam[c].cam_inf, and the eight
 * branches follow the same order: load the setup file into the model's store, copy between slot c
 * and slot 256, run load_exec_upload_SEPA on a per-camera CSV under DataPath\DllLog, copy back,
 * then save. Slot 256 of each model store and of camVersion is one slot shared by every camera
 * index. The method returns -1 when the camera check fails or the CSV load reports a negative
 * result, and 0 otherwise, including for a cam_inf value that no branch handles.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcCommon;



namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class UpDownLoadExe : IDisposable
    {

        //SETUP_CSVファイルを設定構造体にロード
        private int load_upload_data_SEPA(int c)
        {
            // Each CAM_INF constant equals the cam_inf code tested by one branch below and is
            // passed to that model's Load and Save calls; the cam_inf 0 branch has no constant and
            // calls its Load and Save without one.
            const int CAM_INF1 = 1;
            const int CAM_INF2 = 2;
            const int CAM_INF3 = 3;
            const int CAM_INF6 = 6;
            const int CAM_INF8 = 8;
            const int CAM_INF10 = 10;
            const int CAM_INF12 = 12;

            // Existence is checked with the camera's own cam_inf value, so a failed check stops
            // the method before any file is read or written.
            if (xsaCamControl.CamExist(c, SaCamStdafx2.ether_cam[c].cam_inf) == false)
            {
                // This is the same -1 returned when the CSV load fails, so a caller cannot tell
                // the two cases apart from the result alone.
                return (-1);
            }
                // AN["202"]
                if (SaCamStdafx2.ether_cam[c].cam_inf == 3)
                {
                    // cam_inf 3 branch: reads the setup file named by joining FILEPATH[c] and
                    // SetUpNEW_PC[c]; the Save call further down writes to the same joined path,
                    // so this file is both the input and the output of the branch.
                    Ns202CameraExtensions.Load_tp_sysData_202((FILEPATH[c] +
                     SetUpNEW_PC[c]), c, CAM_INF3);                                    //86.10.13 基本設定をワークへロード
                    // Copies between slot 256 and slot c of the 202 store; the call with the
                    // arguments swapped follows the CSV load, and every branch pairs its two copy
                    // calls this way around the SetupCsv step.
                    Ns202CameraExtensions.copy_sys202(256, c);                                    //ワーク→パブリック
                    // The first argument is passed by ref, so camVersion[256] is the slot written,
                    // with a length of 50 taken from camVersion[c].
                    SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.camVersion[256]/*+50*/,
                        SaCamStdafx2.camVersion[c]/*+100*/, 50);

                    // A failure to create the folder is only reported to the user; execution goes
                    // on, and the SetupCsv below is still built with a path inside that folder.
                    try
                    {
                        // Directory.CreateDirectory does nothing when the folder already exists,
                        // so this step runs on every call without raising an error in that case.
                        System.IO.Directory.CreateDirectory(
                            AcCommon.SharedInstance.DataPath + "\\DllLog\\");
                    }
                    catch (System.Exception eSys)
                    {
                        // MessageBox.Show is modal, so the upload sequence waits here until the
                        // user closes the box.
                        MessageBox.Show(eSys.Message, "Error");
                    }
                    // The CSV path puts the camera index in front of the file name: for c = 5 it
                    // is DataPath + "\DllLog\5UpLoad_data.csv", so each camera index gets its own
                    // file; the model number and version are both read for index c.
                    SetupCsv tSetupCsv_6_0 = new SetupCsv(AcCommon.SharedInstance.DataPath +
                          "\\DllLog\\" + c.ToString() + "UpLoad_data.csv",
                           SaCamStdafx2.get_ModelNo(c), SaCamStdafx2.Get_camVersion(c));
                    // The load result is held in iRet_6_0 and is tested only after disposal and
                    // the reverse slot copy, so both of those steps run even when the load fails.
                    int iRet_6_0 = tSetupCsv_6_0.load_exec_upload_SEPA();

                    if (tSetupCsv_6_0 != null)
                    {
                        // The SetupCsv object is disposed before its result is acted on; nothing
                        // after this point in the branch uses it.
                        tSetupCsv_6_0.Dispose();
                    }

                    // The reverse copy runs before the failure test, so a failed CSV load still
                    // leaves the two copy calls completed as a pair.
                    Ns202CameraExtensions.copy_sys202(c, 256);
                    // A negative result returns -1 before any Save, so the setup file read at the
                    // top of this branch is not rewritten.
                    if (iRet_6_0 < 0)
                    { return (-1); }

                    // V3.00対応以下追加（FTPServer決定）
					if ( Ns202CameraExtensions.get_sysD202_uhFtpserver( c ) == 0 )
					{
						// The FTP server choice is stored as text: "0" only when uhFtpserver is
						// exactly 0, and "1" for every other value, negatives included.
						this.iFtpServer[c] = "0";
					}
					else
					{
						this.iFtpServer[c] = "1";
					}

                    // VB-.NETではカメラモードをExcelシートで
                    // Disk,FD,PC1,PC2,PC3,PC4,PCのまとめ,オールインワン
                    // で区別していたが、VC-ではカメラモードとPCの台数でまとめられており、
                    // Excelシートではなくて、ダイアログ上に表示するオブジェクト設定で
                    // DISK、FD、（PCx*台数）、マルチティルPC,オールインワン
                    // で区別して判断しているので、以下のようにする。
                    if (xsaRecControl != null)
                    {
                        // Time regulation is forced to 0 only when a recorder control object
                        // exists; with xsaRecControl null, the loaded value is saved unchanged.
                        Ns202CameraExtensions.put_ucTimeRegulation_202(c, 0);
                    }

					// The camera index c itself, not a computed value, is stored in the class-wide
					// checksum field, and this assignment happens before Save runs.
					Ns202CameraExtensions.ulCheckSum_202=c;		//ULチェックサムリセット

                    // Writes back to the path read at the top of the branch, now holding the
                    // CSV-loaded values and any time-regulation change made above.
                    Ns202CameraExtensions.Save_tp_sysData_202((FILEPATH[c] + SetUpNEW_PC[c]), c, CAM_INF3);            // 86.10.13  JCW仕様
					
                    //速度の変更 P3/I/L=MAX PAL=17.5M NTSC=15M
                    if ( Ns202CameraExtensions.get_ucCrspSpeed_202(c) == 5 )
                    { this.giSpeed[c] = "5"; }
                    else if ( Ns202CameraExtensions.get_ucCrspSpeed_202(c) == 4 )
                    { this.giSpeed[c] = "4"; }
                    else if ( Ns202CameraExtensions.get_ucCrspSpeed_202(c) == 3 )
                    { this.giSpeed[c] = "3"; }
                    else if ( Ns202CameraExtensions.get_ucCrspSpeed_202(c) == 2 )
                    { this.giSpeed[c] = "2"; }
                    else
                    { this.giSpeed[c] = "1"; }


                    // With the chain above, giSpeed[c] becomes the ucCrspSpeed value as text when
                    // it is 2, 3, 4 or 5, and "1" for any other value such as 0, 1 or 7;
                    // giSpeed_old[c] instead takes the model's stored giSpeed value through
                    // Convert.ToString.
                    this.giSpeed_old[c] = Convert.ToString(Ns202CameraExtensions.get_giSpeed_202(c));

                    // xUpDnMode 1 leads to ChangeModeNo with 3, and any other value leads to 9 for
                    // this model; retry[c] is cleared on both paths, after the call here and
                    // before it in the else path.
                    if (xUpDnMode == 1)
                    {
                        ChangeModeNo(c, 3, 0);
                        retry[c] = 0;
                    }
                    else
                    {
                        retry[c] = 0;
                        ChangeModeNo(c, 9, 0);
                    }
                }

                //-------------------------------
                // AN["304"]
                //-------------------------------
                else if ( SaCamStdafx2.ether_cam[c].cam_inf == 12 )
                {
                    // cam_inf 12 branch: runs the same sequence as cam_inf 3 with the 304 store
                    // and CAM_INF12; it differs in an extra folder-level save and in its mode
                    // numbers.
                    CamNT304Ext.Load_tp_sysData_304( ( FILEPATH[c] + SetUpNEW_PC[c] ), c, CAM_INF12 );	                    // 86.10.13 基本設定をワークへロード
                    // Same slot pairing as the other branches: 256 and c here, then c and 256
                    // after the CSV load.
                    CamNT304Ext.copy_sys304( 256, c );							// ワーク→パブリック
                    //アップ後のバージョン
                    SaCamStdafx2.ssCharCopy(
                        ref SaCamStdafx2.camVersion[256]/*+50*/,
                        SaCamStdafx2.camVersion[c]/*+100*/, 50);

                    try
                    {
                        // The folder is created again in every branch, because each branch builds
                        // its own SetupCsv with a path inside it.
                        System.IO.Directory.CreateDirectory(
                            AcCommon.SharedInstance.DataPath +
                            "\\DllLog\\");
                    }
                    catch (System.Exception eSys)
                    {
                        MessageBox.Show(eSys.Message, "Error");
                    }
                    SetupCsv tSetupCsv_6_0 = new SetupCsv(AcCommon.SharedInstance.DataPath +
                        "\\DllLog\\" + c.ToString() +
                        "UpLoad_data.csv", SaCamStdafx2.get_ModelNo(c),
                           SaCamStdafx2.Get_camVersion(c));
                    // As in every branch, the result is held while the object is disposed and the
                    // 304 slots are copied back.
                    int iRet_6_0 = tSetupCsv_6_0.load_exec_upload_SEPA();
                    if (tSetupCsv_6_0 != null)
                    {
                        tSetupCsv_6_0.Dispose();
                    }

					CamNT304Ext.copy_sys304( c, 256 );
					// A negative result leaves both 304 saves unexecuted.
					if ( iRet_6_0<0 )
					{ return( -1 ); }

                    // V3.00対応以下追加（FTPServer決定）
					if ( CamNT304Ext.get_sysD304_uhFtpserver( c ) == 0 )
					{
						// Same rule as the other models: only a stored 0 gives "0".
						this.iFtpServer[c] = "0";
					}
					else
					{
						this.iFtpServer[c] = "1";
					}
					
                    if (xsaRecControl != null)
                    {
                        // Zeroed only while a recorder control object exists.
                        CamNT304Ext.put_ucTimeRegulation_304(c, 0);
                    }
					
                    CamNT304Ext.ulCheckSum_304=c;	//ULチェックサムリセット
                    // Main save to the joined file path, made after the checksum field is set to
                    // c.
                    CamNT304Ext.Save_tp_sysData_304( ( FILEPATH[c] + SetUpNEW_PC[c] ), c, CAM_INF12 );
                    // The _ETC save receives FILEPATH[c] alone, without SetUpNEW_PC[c], and runs
                    // after the main save; no other branch makes this second save.
                    CamNT304Ext.Save_tp_sysData_304_ETC( FILEPATH[c], c, CAM_INF12 );

                    //速度の変更 P3/I/L=MAX PAL=17.5M NTSC=15M
                    if ( CamNT304Ext.get_ucCrspSpeed_304(c) == 5 )
                    { this.giSpeed[c] = "5"; }
                    else if ( CamNT304Ext.get_ucCrspSpeed_304(c) == 4 )
                    { this.giSpeed[c] = "4"; }
                    else if ( CamNT304Ext.get_ucCrspSpeed_304(c) == 3 )
                    { this.giSpeed[c] = "3"; }
                    else if ( CamNT304Ext.get_ucCrspSpeed_304(c) == 2 )
                    { this.giSpeed[c] = "2"; }
                    else
                    { this.giSpeed[c] = "1"; }

                    // Speed text follows the same 2-to-5 passthrough with "1" for all other values
                    // as the cam_inf 3 branch.
                    this.giSpeed_old[c] = Convert.ToString(CamNT304Ext.get_giSpeed_304(c));

                    // Only this mode-1 path clears retry[c]; with any other xUpDnMode,
                    // ChangeModeNo is called with 11 and retry[c] keeps whatever value it had.
                    if ( xUpDnMode == 1 )
                    {
                        ChangeModeNo(c, 3, 0);
                        retry[c] = 0;
                    }
                    else
                    {
                        ChangeModeNo(c, 11, 0);
                    }
                }

                //-------------------------------
                // AN["244"]
                //-------------------------------
                else if (SaCamStdafx2.ether_cam[c].cam_inf == 1)
                {
                    // cam_inf 1 branch: same sequence with the 244 store and CAM_INF1; its mode
                    // numbers are 2 and 7.
                    CamNS244Ext.Load_tp_sysData_244( ( FILEPATH[c] + SetUpNEW_PC[c] ), c, CAM_INF1);	                // 86.10.13 基本設定をワークへロード
                    CamNS244Ext.copy_sys244( 256, c );							// ワーク→パブリック
                    //アップ後のバージョン
                    SaCamStdafx2.ssCharCopy(
                        ref SaCamStdafx2.camVersion[256]/*+50*/,
                        SaCamStdafx2.camVersion[c]/*+100*/, 50);

                    try
                    {
                        // Creates the folder for the per-camera CSV below; an existing folder is
                        // left as it is.
                        System.IO.Directory.CreateDirectory(
                            AcCommon.SharedInstance.DataPath +
                            "\\DllLog\\");
                    }
                    catch (System.Exception eSys)
                    {
                        MessageBox.Show(eSys.Message, "Error");
                    }
                    SetupCsv tSetupCsv_6_0 =
                        new SetupCsv(
                            AcCommon.SharedInstance.DataPath +
                            "\\DllLog\\" + c.ToString() +
                            "UpLoad_data.csv", SaCamStdafx2.get_ModelNo(c),
                        SaCamStdafx2.Get_camVersion(c));
                    // Result is tested only after the object is disposed and the 244 slots are
                    // copied back.
                    int iRet_6_0 = tSetupCsv_6_0.load_exec_upload_SEPA();
                    if (tSetupCsv_6_0 != null)
                    {
                        tSetupCsv_6_0.Dispose();
                    }

					CamNS244Ext.copy_sys244( c, 256 );
					// A negative result returns before the FTP flag, the time regulation and the
					// save are touched.
					if ( iRet_6_0<0 )
					{ return( -1 ); }

                    // V3.00対応以下追加（FTPServer決定）
					if ( CamNS244Ext.get_sysD244_uhFtpserver( c ) == 0 )
					{
						this.iFtpServer[c] = "0";
					}
					else
					{
						this.iFtpServer[c] = "1";
					}

                    if (xsaRecControl != null)
                    {
                        // Zeroed only while a recorder control object exists, as in the other
                        // branches.
                        CamNS244Ext.put_ucTimeRegulation_244(c, 0);
                    }
					
                    CamNS244Ext.ulCheckSum_244=c;					//ULチェックサムリセット
                    // One save to the joined path only; unlike cam_inf 12, there is no
                    // folder-level save here.
                    CamNS244Ext.Save_tp_sysData_244( ( FILEPATH[c] + SetUpNEW_PC[c] ), c, CAM_INF1 );            // 87.10.30 高速・中速対応

                    //速度の変更 P3/I/L=MAX PAL=17.5M NTSC=15M
                    if ( CamNS244Ext.get_ucCrspSpeed_244(c) == 5 )
                    { this.giSpeed[c] = "5"; }
                    else if ( CamNS244Ext.get_ucCrspSpeed_244(c) == 4 )
                    { this.giSpeed[c] = "4"; }
                    else if ( CamNS244Ext.get_ucCrspSpeed_244(c) == 3 )
                    { this.giSpeed[c] = "3"; }
                    else if ( CamNS244Ext.get_ucCrspSpeed_244(c) == 2 )
                    { this.giSpeed[c] = "2"; }
                    else
                    { this.giSpeed[c] = "1"; }

                    this.giSpeed_old[c] = Convert.ToString(CamNS244Ext.get_giSpeed_244(c));

                    // Mode 2 with retry[c] cleared for xUpDnMode 1; otherwise 7 with retry[c] left
                    // as it is.
                    if (xUpDnMode == 1)
                    {
                        ChangeModeNo(c, 2, 0);
                        retry[c] = 0;
                    }
                    else
                    {
                        ChangeModeNo(c, 7, 0);
                    }
                }

                //-------------------------------
                // AN["284"]
                //-------------------------------
                else if (SaCamStdafx2.ether_cam[c].cam_inf == 0)
                {
                    // cam_inf 0 branch: the only one with no CAM_INF constant, so the 284 Load and
                    // Save take just the path and the camera index.
                    CamNF284Ext.Load_tp_sysData_284((FILEPATH[c] +
                     SetUpNEW_PC[c]), c);                    // 86.10.13 基本設定をワークへロード
                    CamNF284Ext.copy_sys284(256, c);                    // ワーク→パブリック
                    //アップ後のバージョン
                    SaCamStdafx2.ssCharCopy(
                        ref SaCamStdafx2.camVersion[256]/*+50*/,
                        SaCamStdafx2.camVersion[c]/*+100*/, 50);

                    try
                    {
                        System.IO.Directory.CreateDirectory(
                            AcCommon.SharedInstance.DataPath +
                            "\\DllLog\\");
                    }
                    catch (System.Exception eSys)
                    {
                        MessageBox.Show(eSys.Message, "Error");
                    }
                    SetupCsv tSetupCsv_6_0 = new SetupCsv(AcCommon.SharedInstance.DataPath + "\\DllLog\\" +
                        c.ToString() +
                        "UpLoad_data.csv", SaCamStdafx2.get_ModelNo(c),
                          SaCamStdafx2.Get_camVersion(c));
                    // The 284 store is copied back and the result tested after disposal, in the
                    // same order as the other branches.
                    int iRet_6_0 = tSetupCsv_6_0.load_exec_upload_SEPA();
                    if (tSetupCsv_6_0 != null)
                    {
                        tSetupCsv_6_0.Dispose();
                    }

					CamNF284Ext.copy_sys284( c, 256 );
					// The return has no braces but still runs only on a negative result; the FTP
					// decision below is outside this if.
					if ( iRet_6_0<0 )
						return(-1);

                    // V3.00対応以下追加（FTPServer決定）
					if ( CamNF284Ext.get_sysD284_uhFtpserver( c ) == 0 )
					{
						this.iFtpServer[c] = "0";
					}
					else
					{
						this.iFtpServer[c] = "1";
					}
					
                    if (xsaRecControl != null)
                    {
                        CamNF284Ext.put_ucTimeRegulation_284(c, 0);
                    }
					
                    CamNF284Ext.ulCheckSum_284=c;					//ULチェックサムリセット
                    // Saves to the same joined path with two arguments, matching the two-argument
                    // Load at the top of the branch.
                    CamNF284Ext.Save_tp_sysData_284( ( FILEPATH[c] + SetUpNEW_PC[c] ),c );           // 87.10.30 高速・中速対応

                    //速度の変更 P3/I/L=MAX PAL=17.5M NTSC=15M
                    if ( CamNF284Ext.get_ucCrspSpeed_284(c) == 5 )
                    { this.giSpeed[c] = "5"; }
                    else if ( CamNF284Ext.get_ucCrspSpeed_284(c) == 4 )
                    { this.giSpeed[c] = "4"; }
                    else if ( CamNF284Ext.get_ucCrspSpeed_284(c) == 3 )
                    { this.giSpeed[c] = "3"; }
                    else if ( CamNF284Ext.get_ucCrspSpeed_284(c) == 2 )
                    { this.giSpeed[c] = "2"; }
                    else
                    { this.giSpeed[c] = "1"; }

                    this.giSpeed_old[c] = Convert.ToString(CamNF284Ext.get_giSpeed_284(c));


                    // Uses the same mode numbers as cam_inf 1: 2 with retry[c] cleared, or 7 with
                    // retry[c] unchanged.
                    if (xUpDnMode == 1)
                    {
                        ChangeModeNo(c, 2, 0);
                        retry[c] = 0;
                    }
                    else
                    {
                        ChangeModeNo(c, 7, 0);
                    }
                }

                //-------------------------------
                // AN["100"]
                //-------------------------------
                else if (SaCamStdafx2.ether_cam[c].cam_inf == 2)
                {
                    // cam_inf 2 branch: same load, copy, CSV and save sequence with CAM_INF2, but
                    // it uses a different time field, sets the FTP flag after the speed values and
                    // maps speed in reverse.
                    CamNP1000Ext.Load_tp_sysData_100((FILEPATH[c] +
                     SetUpNEW_PC[c]), c, CAM_INF2);                    // 86.10.13 基本設定をワークへロード
                    CamNP1000Ext.copy_sys100(256, c);                    // ワーク→パブリック
                    //アップ後のバージョン
                    SaCamStdafx2.ssCharCopy(
                        ref SaCamStdafx2.camVersion[256]/*+50*/,
                        SaCamStdafx2.camVersion[c]/*+100*/, 50);

                    try
                    {
                        System.IO.Directory.CreateDirectory(
                            AcCommon.SharedInstance.DataPath + "\\DllLog\\");
                    }
                    catch (System.Exception eSys)
                    {
                        MessageBox.Show(eSys.Message, "Error");
                    }
                    SetupCsv tSetupCsv_6_0 = new SetupCsv(AcCommon.SharedInstance.DataPath +
                        "\\DllLog\\" + c.ToString() +
                        "UpLoad_data.csv", SaCamStdafx2.get_ModelNo(c),
                          SaCamStdafx2.Get_camVersion(c));
                    int iRet_6_0 = tSetupCsv_6_0.load_exec_upload_SEPA();
                    if (tSetupCsv_6_0 != null)
                    {
                        tSetupCsv_6_0.Dispose();
                    }

					// Reverse copy runs before the failure test, as in every branch.
					CamNP1000Ext.copy_sys100( c, 256 );
					if ( iRet_6_0<0 )
						return(-1);

                    if (xsaRecControl != null)
                    {
                        // When a recorder control exists, this branch zeroes ubTimeAdjust, not
                        // ucTimeRegulation.
                        CamNP1000Ext.put_ubTimeAdjust_100(c, 0);
                    }
					
                    CamNP1000Ext.ulCheckSum_100=c;					//ULチェックサムリセット
                    // The save happens before the FTP flag is decided, since that decision comes
                    // after the speed values in this branch.
                    CamNP1000Ext.Save_tp_sysData_100( ( FILEPATH[c] + SetUpNEW_PC[c] ), c, CAM_INF2 );            // 87.10.30 高速・中速対応

                    //速度の変更 P3/L=MAX PAL=17.5M NTSC=15M
                    if ( CamNP1000Ext.get_ucCrspSpeed_100(c) == 2 )
                    { this.giSpeed[c] = "5"; }
                    else if ( CamNP1000Ext.get_ucCrspSpeed_100(c) == 3 )
                    { this.giSpeed[c] = "4"; }
                    else if ( CamNP1000Ext.get_ucCrspSpeed_100(c) == 4 )
                    { this.giSpeed[c] = "3"; }
                    else if ( CamNP1000Ext.get_ucCrspSpeed_100(c) == 5 )
                    { this.giSpeed[c] = "2"; }
                    else
                    { this.giSpeed[c] = "1"; }

                    // The speed chain above maps in reverse: ucCrspSpeed 2 gives "5", 3 gives "4",
                    // 4 gives "3", 5 gives "2", and anything else gives "1"; for example, a stored
                    // 3 yields "4" here where the other branches yield "3". giSpeed_old[c] comes
                    // from get_Z_giSpeed_100.
                    this.giSpeed_old[c] = Convert.ToString(CamNP1000Ext.get_Z_giSpeed_100(c));

                    // FTPServer決定
                    if (CamNP1000Ext.get_sysD100_uhFtpserver(c) == 0)
                    {
                        // The same rule as the other branches: "0" only when uhFtpserver is 0,
                        // otherwise "1".
                        this.iFtpServer[c] = "0";
                    }
                    else
                    {
                        this.iFtpServer[c] = "1";
                    }


                    // Mode 2 with retry[c] cleared for xUpDnMode 1; otherwise 8 with retry[c]
                    // unchanged.
                    if (xUpDnMode == 1)
                    {
                        ChangeModeNo(c, 2, 0);
                        retry[c] = 0;
                    }
                    else
                    {
                        ChangeModeNo(c, 8, 0);
                    }
                }
                //-------------------------------
                // AN["302"]
                //-------------------------------
                else if (SaCamStdafx2.ether_cam[c].cam_inf == 8)
                {
                    // cam_inf 8 branch: same order as the cam_inf 3 branch with the 302 store and
                    // CAM_INF8; mode numbers 3 and 12, with retry[c] cleared on both paths.
                    CamNF302Ext.Load_tp_sysData_302((FILEPATH[c] +
                     SetUpNEW_PC[c]), c, CAM_INF8);                    // 86.10.13 基本設定をワークへロード
                    CamNF302Ext.copy_sys302(256, c);                    // ワーク→パブリック
                    //アップ後のバージョン
                    SaCamStdafx2.ssCharCopy(
                        ref SaCamStdafx2.camVersion[256]/*+50*/,
                        SaCamStdafx2.camVersion[c]/*+100*/, 50);

                    try
                    {
                        System.IO.Directory.CreateDirectory(
                            AcCommon.SharedInstance.DataPath + "\\DllLog\\");
                    }
                    catch (System.Exception eSys)
                    {
                        MessageBox.Show(eSys.Message, "Error");
                    }
                    SetupCsv tSetupCsv_6_0 = new SetupCsv(AcCommon.SharedInstance.DataPath + "\\DllLog\\" +
                        c.ToString() +
                        "UpLoad_data.csv", SaCamStdafx2.get_ModelNo(c),
                          SaCamStdafx2.Get_camVersion(c));
                    // Result is tested only after disposal and the reverse 302 copy.
                    int iRet_6_0 = tSetupCsv_6_0.load_exec_upload_SEPA();
                    if (tSetupCsv_6_0 != null)
                    {
                        tSetupCsv_6_0.Dispose();
                    }

					CamNF302Ext.copy_sys302( c, 256 );
					if ( iRet_6_0<0 )
					{ return( -1 ); }

                    // V3.00対応以下追加（FTPServer決定）
					if ( CamNF302Ext.get_sysD302_uhFtpserver( c ) == 0 )
					{
						this.iFtpServer[c] = "0";
					}
					else
					{
						this.iFtpServer[c] = "1";
					}

                    if (xsaRecControl != null)
                    {
                        // Zeroed only while a recorder control object exists.
                        CamNF302Ext.put_ucTimeRegulation_302(c, 0);
                    }
					
                    CamNF302Ext.ulCheckSum_302=c;			//ULチェックサムリセット
                    // Written after the checksum field is set to c, to the same path read at the
                    // top of the branch.
                    CamNF302Ext.Save_tp_sysData_302( ( FILEPATH[c] + SetUpNEW_PC[c] ), c, CAM_INF8 );            // 86.10.13  JCW仕様

                    //速度の変更
                    if ( CamNF302Ext.get_ucCrspSpeed_302(c) == 5 )
                    { this.giSpeed[c] = "5"; }
                    else if ( CamNF302Ext.get_ucCrspSpeed_302(c) == 4 )
                    { this.giSpeed[c] = "4"; }
                    else if ( CamNF302Ext.get_ucCrspSpeed_302(c) == 3 )
                    { this.giSpeed[c] = "3"; }
                    else if ( CamNF302Ext.get_ucCrspSpeed_302(c) == 2 )
                    { this.giSpeed[c] = "2"; }
                    else
                    { this.giSpeed[c] = "1"; }

                    // Speed text is the 2-to-5 passthrough with "1" for all other values.
                    this.giSpeed_old[c] = Convert.ToString(CamNF302Ext.get_giSpeed_302(c));


                    if (xUpDnMode == 1)
                    {
                        ChangeModeNo(c, 3, 0);
                        retry[c] = 0;
                    }
                    else
                    {
                        retry[c] = 0;
                        ChangeModeNo(c, 12, 0);
                    }
                }

                //-------------------------------
                // AN["502"]
                //-------------------------------
                else if (SaCamStdafx2.ether_cam[c].cam_inf == 10)
                {
                    // cam_inf 10 branch: same order with the 502 store and CAM_INF10, ending in
                    // the same mode numbers, 3 and 12, as cam_inf 8.
                    CamNP502Ext.Load_tp_sysData_502((FILEPATH[c] +
                     SetUpNEW_PC[c]), c, CAM_INF10);                    // 86.10.13 基本設定をワークへロード
                    CamNP502Ext.copy_sys502(256, c);                    // ワーク→パブリック
                    //アップ後のバージョン
                    SaCamStdafx2.ssCharCopy(
                        ref SaCamStdafx2.camVersion[256]/*+50*/,
                        SaCamStdafx2.camVersion[c]/*+100*/, 50);

                    try
                    {
                        System.IO.Directory.CreateDirectory(
                            AcCommon.SharedInstance.DataPath +
                            "\\DllLog\\");
                    }
                    catch (System.Exception eSys)
                    {
                        MessageBox.Show(eSys.Message, "Error");
                    }
                    SetupCsv tSetupCsv_6_0 =
                        new SetupCsv(AcCommon.SharedInstance.DataPath +
                            "\\DllLog\\" + c.ToString() +
                            "UpLoad_data.csv", SaCamStdafx2.get_ModelNo(c),
                        SaCamStdafx2.Get_camVersion(c));
                    // Result is held through disposal and the reverse 502 copy before being
                    // tested.
                    int iRet_6_0 = tSetupCsv_6_0.load_exec_upload_SEPA();
                    if (tSetupCsv_6_0 != null)
                    {
                        tSetupCsv_6_0.Dispose();
                    }

					CamNP502Ext.copy_sys502( c, 256 );
					if ( iRet_6_0<0 )
					{ return( -1 ); }

                    // V3.00対応以下追加（FTPServer決定）
					if ( CamNP502Ext.get_sysD502_uhFtpserver( c ) == 0 )
					{
						this.iFtpServer[c] = "0";
					}
					else
					{
						this.iFtpServer[c] = "1";
					}

                    if (xsaRecControl != null)
                    {
                        // Zeroed only while a recorder control object exists.
                        CamNP502Ext.put_ucTimeRegulation_502(c, 0);
                    }
					
                    CamNP502Ext.ulCheckSum_502=c;		//ULチェックサムリセット
                    CamNP502Ext.Save_tp_sysData_502( ( FILEPATH[c] + SetUpNEW_PC[c] ), c, CAM_INF10 );            // 86.10.13  JCW仕様

                    //速度の変更
                    if ( CamNP502Ext.get_ucCrspSpeed_502(c) == 5 )
                    { this.giSpeed[c] = "5"; }
                    else if ( CamNP502Ext.get_ucCrspSpeed_502(c) == 4 )
                    { this.giSpeed[c] = "4"; }
                    else if ( CamNP502Ext.get_ucCrspSpeed_502(c) == 3 )
                    { this.giSpeed[c] = "3"; }
                    else if ( CamNP502Ext.get_ucCrspSpeed_502(c) == 2 )
                    { this.giSpeed[c] = "2"; }
                    else
                    { this.giSpeed[c] = "1"; }

                    this.giSpeed_old[c] = Convert.ToString(CamNP502Ext.get_giSpeed_502(c));

                    if (xUpDnMode == 1)
                    {
                        // Both paths clear retry[c] in this branch.
                        ChangeModeNo(c, 3, 0);
                        retry[c] = 0;
                    }
                    else
                    {
                        retry[c] = 0;
                        ChangeModeNo(c, 12, 0);
                    }
                }

                //-------------------------------
                // AN["950"]
                //-------------------------------
                else if (SaCamStdafx2.ether_cam[c].cam_inf == 6)
                {
                    // cam_inf 6 branch: same order with the 950 settings and CAM_INF6; its mode
                    // numbers, 3 and 9, match the cam_inf 3 branch.
                    Ns950Settings.Load_tp_sysData_950((FILEPATH[c] +
                     SetUpNEW_PC[c]), c, CAM_INF6);                    // 86.10.13 基本設定をワークへロード
                    Ns950Settings.copy_sys950(256, c);                        // ワーク→パブリック
                    //アップ後のバージョン
                    SaCamStdafx2.ssCharCopy(
                        ref SaCamStdafx2.camVersion[256]/*+50*/,
						SaCamStdafx2.camVersion[c]/*+100*/, 50 );

                    try
                    {
                        System.IO.Directory.CreateDirectory(
                            AcCommon.SharedInstance.DataPath +
                            "\\DllLog\\");
                    }
                    catch (System.Exception eSys)
                    {
                        MessageBox.Show(eSys.Message, "Error");
                    }
                    SetupCsv tSetupCsv_6_0 =
                        new SetupCsv(
                            AcCommon.SharedInstance.DataPath +
                            "\\DllLog\\" + c.ToString() +
                            "UpLoad_data.csv", SaCamStdafx2.get_ModelNo(c),
                        SaCamStdafx2.Get_camVersion(c));
                    // Result is held through disposal and the reverse 950 copy before being
                    // tested.
                    int iRet_6_0 = tSetupCsv_6_0.load_exec_upload_SEPA();
                    if (tSetupCsv_6_0 != null)
                    {
                        tSetupCsv_6_0.Dispose();
                    }

					Ns950Settings.copy_sys950( c, 256 );
					if ( iRet_6_0<0 )
					{ return( -1 ); }

                    // V3.00対応以下追加（FTPServer決定）
					if ( Ns950Settings.get_sysD950_uhFtpserver( c ) == 0 )
					{
						this.iFtpServer[c] = "0";
					}
					else
					{
						this.iFtpServer[c] = "1";
					}

                    if (xsaRecControl != null)
                    {
                        // Zeroed only while a recorder control object exists.
                        Ns950Settings.put_ucTimeRegulation_950(c, 0);
                    }
					
                    Ns950Settings.ulCheckSum_950=c;		//ULチェックサムリセット
                    // The save follows the checksum field assignment, as in the other branches.
                    Ns950Settings.Save_tp_sysData_950( ( FILEPATH[c] + SetUpNEW_PC[c] ), c, CAM_INF6 );            // 86.10.13  JCW仕様

                    //速度の変更
                    if ( Ns950Settings.get_ucCrspSpeed_950(c) == 5 )
                    { this.giSpeed[c] = "5"; }
                    else if ( Ns950Settings.get_ucCrspSpeed_950(c) == 4 )
                    { this.giSpeed[c] = "4"; }
                    else if ( Ns950Settings.get_ucCrspSpeed_950(c) == 3 )
                    { this.giSpeed[c] = "3"; }
                    else if ( Ns950Settings.get_ucCrspSpeed_950(c) == 2 )
                    { this.giSpeed[c] = "2"; }
                    else
                    { this.giSpeed[c] = "1"; }

                    this.giSpeed_old[c] = Convert.ToString(Ns950Settings.get_giSpeed_950(c));

                    // Both paths clear retry[c] here, as in the cam_inf 3, 8 and 10 branches.
                    if (xUpDnMode == 1)
                    {
                        ChangeModeNo(c, 3, 0);
                        retry[c] = 0;
                    }
                    else
                    {
                        retry[c] = 0;
                        ChangeModeNo(c, 9, 0);
                    }
                }
                // Reached after any branch completes, and also when cam_inf is none of 0, 1, 2, 3,
                // 6, 8, 10 or 12; in that case nothing is loaded or saved, yet 0 is still
                // returned.
                return (0);
            }
    }
}
