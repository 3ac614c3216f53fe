/*
 * Copies the setup data downloaded for camera slot n into the xpropCamera entries, choosing a copy
 * routine by the model number in xnModelNo[n]. Most model families call an
 * Access…Struct.CopyFromBuffAll routine that fills the entry's camType, a version string and its
 * SetupInf blocks for slot n, then call GetAll(n) on that entry. Models accepted by checkNT3x4
 * also spread the data to up to four slots listed in SaCamStdafx2.ether_cam[n].nt304. A long list
 * of other models takes its type and version straight from SaCamStdafx2 and calls
 * CamNP502Ext.copy_sys502 instead.
 */
using System;
using System.Diagnostics;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl { 
/// <summary>
/// Camera control object class
/// </summary>
public partial class SACamControl : DeviceCtrl, IDisposable {
	//////////////////////////////////////////////////////////////////////////////
    #region 保存用が使用する関数
    /// <summary>
    /// Down loadした情報を プロパティに代入
    /// </summary>
    /// <param name="n">カメラ番号</param>
    private void DownSavePropCamera( int n )
    {
        // Models that match no case here fall to the default section, which tries the checkNT3x4
        // group first and then a second switch.
        switch ( xnModelNo[n] ) {
        case (int)MODEL_NO.NP244:
            // Each case sets ModelNo to the family's number before copying. NP244 and NM100 map to
            // themselves.
            xpropCamera[n].ModelNo = (int)MODEL_NO.NP244;
            Access244Struct s6 = new Access244Struct();
            String c6 = xpropCamera[n].Version;
            // Fills camType, the local version copy and two SetupInf blocks using slot n. The
            // NM100 and VB200 variants below take four and six blocks.
            Access244Struct.CopyFromBuffAll( ref xpropCamera[n].camType, ref c6,
               ref xpropCamera[n].SetupInf0, ref xpropCamera[n].SetupInf1, n );
            // GetAll runs after the copy, so it reads the blocks just filled.
            xpropCamera[n].GetAll( n );
            break;
        case (int)MODEL_NO.NM100:
            xpropCamera[n].ModelNo = (int)MODEL_NO.NM100;
            Access100Struct s7 = new Access100Struct();
            String c7 = xpropCamera[n].Version;
            Access100Struct.CopyFromBuffAll( ref xpropCamera[n].camType, ref c7,
                ref xpropCamera[n].SetupInf0, ref xpropCamera[n].SetupInf1,
                ref xpropCamera[n].SetupInf2, ref xpropCamera[n].SetupInf3, n );
            xpropCamera[n].GetAll( n );
            break;
        case (int)MODEL_NO.VA101:
        case (int)MODEL_NO.VA202:
        case (int)MODEL_NO.VB200:
            // VA101, VA202 and VB200 share the six-block 202 layout. ModelNo holds VB200 while the
            // copy and GetAll run.
            xpropCamera[n].ModelNo = (int)MODEL_NO.VB200;
            Access202Struct s2 = new Access202Struct();
            String c2 = xpropCamera[n].Version;
            Access202Struct.CopyFromBuffAll( ref xpropCamera[n].camType, ref c2,
                ref xpropCamera[n].SetupInf0, ref xpropCamera[n].SetupInf1,
                ref xpropCamera[n].SetupInf2, ref xpropCamera[n].SetupInf3,
                ref xpropCamera[n].SetupInf4, ref xpropCamera[n].SetupInf5, n );
            xpropCamera[n].GetAll(n);
            // Restores the model actually read. For example, a VA101 camera ends up with ModelNo
            // VA101, not VB200.
            xpropCamera[n].ModelNo = xnModelNo[n];
            break;
        default:
            // The checkNT3x4 group is handled in this block. The break at its end leaves the outer
            // switch, so the second switch below is skipped.
            if ( checkNT3x4( xnModelNo[n] ) ) {
                Debug.WriteLine("ＮＴ３０４ダウンロード情報をＡＰＬに渡す。");
                xpropCamera[n].ModelNo=(int)MODEL_NO.NT304_CAM1;
                Access304Struct s4=new Access304Struct();
                String c4=xpropCamera[n].Version;
                // First fills slot n itself with the 304 layout and tags it as NT304_CAM1.
                Access304Struct.CopyFromBuffAll( ref xpropCamera[n].camType, ref c4,
                    ref xpropCamera[n].SetupInf0, ref xpropCamera[n].SetupInf1,
                    ref xpropCamera[n].SetupInf2, n );
                xpropCamera[n].GetAll(n);
                // Access304データからＮＴ304プロパティを作る
                int cam;
                // Runs over the four camera positions of the unit at slot n.
                for (cam = 0; cam < 4;cam++ ){
                    // A negative entry means this position has no target slot and is skipped.
                    int nSelectCam = SaCamStdafx2.ether_cam[n].nt304[cam];
                    if( nSelectCam >= 0 ){
                        // Builds a PropCamera from the slot-n entry and refills it from slot n's
                        // buffers before applying per-camera data.
                        PropCamera cp = new PropCamera(ref xpropCamera[n]);
                        cp.ModelNo = (int)MODEL_NO.NT304_CAM1;
                        Access304Struct s=new Access304Struct();
                        String c=cp.Version;
                        Access304Struct.CopyFromBuffAll( ref cp.camType, ref c,
                            ref cp.SetupInf0, ref cp.SetupInf1,
                            ref cp.SetupInf2, n );
                        cp.GetAll(n);

                        // The position is added to the base number. For cam 2 this gives
                        // NT304_CAM1+2, and Get_NT304(2) then runs on the same object.
                        cp.ModelNo=(int)MODEL_NO.NT304_CAM1+(int)cam;
                        cp.Get_NT304((int)cam);
                        // Writes into the target slot, not into slot n. For example, if nt304[2]
                        // is 5, xpropCamera[5] is replaced with a PropCamera built from cp.
                        xpropCamera[nSelectCam] = new PropCamera(ref cp);

                    }

                }
                break;
            }
            // The second switch handles models outside the checkNT3x4 group.
            switch ( xnModelNo[n] ) {
            case (int)MODEL_NO.NT252:
                xpropCamera[n].ModelNo = (int)MODEL_NO.NT252;
                Access282Struct s1 = new Access282Struct();
                String c1 = xpropCamera[n].Version;
                Access282Struct.CopyFromBuffAll( ref xpropCamera[n].camType, ref c1,
                   ref xpropCamera[n].SetupInf0, ref xpropCamera[n].SetupInf1, n );
                xpropCamera[n].GetAll( n );
                break;
            case (int)MODEL_NO.NT302_PTZ:
            case (int)MODEL_NO.NT302_CAM:
                // The NT302_CAM model is stored as NT302_PTZ.
                xpropCamera[n].ModelNo = (int)MODEL_NO.NT302_PTZ;
                Access302Struct s5 = new Access302Struct();
                String c5 = xpropCamera[n].Version;
                Access302Struct.CopyFromBuffAll( ref xpropCamera[n].camType, ref c5,
                    ref xpropCamera[n].SetupInf0, ref xpropCamera[n].SetupInf1,
                    ref xpropCamera[n].SetupInf2, n );
                xpropCamera[n].GetAll( n );
                break;
            case (int)MODEL_NO.BB500:
            case (int)MODEL_NO.BB550:
                // BB550 is stored as BB500.
                xpropCamera[n].ModelNo = (int)MODEL_NO.BB500;
                Access950Struct s3 = new Access950Struct();
                String c3 = xpropCamera[n].Version;
                Access950Struct.CopyFromBuffAll( ref xpropCamera[n].camType, ref c3,
                   ref xpropCamera[n].SetupInf0, ref xpropCamera[n].SetupInf1,
                   ref xpropCamera[n].SetupInf2, n );
                xpropCamera[n].GetAll( n );
                break;
            case (int)MODEL_NO.BB611:
            case (int)MODEL_NO.BL302:
            case (int)MODEL_NO.BL304:
            case (int)MODEL_NO.BL322:
            case (int)MODEL_NO.BL500F:
            case (int)MODEL_NO.HD280:
            case (int)MODEL_NO.HD280EX:
            case (int)MODEL_NO.HD285:
            case (int)MODEL_NO.VK604:
            case (int)MODEL_NO.VK614:
            case (int)MODEL_NO.VK616:
            case (int)MODEL_NO.VK622:
            case (int)MODEL_NO.VK625:
            case (int)MODEL_NO.VK634:
            case (int)MODEL_NO.VK635:
            case (int)MODEL_NO.VK654:
            case (int)MODEL_NO.HD283:
            case (int)MODEL_NO.VK664:
            case (int)MODEL_NO.VK674:
            case (int)MODEL_NO.VK675:
            case (int)MODEL_NO.VK684:
            case (int)MODEL_NO.VK685:
            case (int)MODEL_NO.ZR700:
            case (int)MODEL_NO.ZR702:
            case (int)MODEL_NO.ZR704:
            case (int)MODEL_NO.ZR705:
            case (int)MODEL_NO.ZN300:
            case (int)MODEL_NO.ZN302:
            case (int)MODEL_NO.ZN304:
            case (int)MODEL_NO.ZN305:
            case (int)MODEL_NO.ZN305_48:
            case (int)MODEL_NO.ZN300E:
            case (int)MODEL_NO.ZN302E:
            case (int)MODEL_NO.ZN304E:
            case (int)MODEL_NO.ZN305E:
            case (int)MODEL_NO.ZN305E_48:
            case (int)MODEL_NO.ZN320:
            case (int)MODEL_NO.ZR702V:
            case (int)MODEL_NO.BX120:
            case (int)MODEL_NO.BX130:
            case (int)MODEL_NO.BB513:
            case (int)MODEL_NO.VK684_KAI:
            case (int)MODEL_NO.VK685_KAI:
            case (int)MODEL_NO.ZN304_IP:
            case (int)MODEL_NO.ZN305E_IP:
            case (int)MODEL_NO.ZN305E_48_IP:
            case (int)MODEL_NO.ZN320_IP:
            case (int)MODEL_NO.ZN300_IP:
            case (int)MODEL_NO.ZN302_IP:
            case (int)MODEL_NO.ZN300E_IP:
            case (int)MODEL_NO.ZN302E_IP:
            case (int)MODEL_NO.ZN305_48_IP:
            case (int)MODEL_NO.ZN330E:
            case (int)MODEL_NO.ZN330E_IP:
                // Only BL302 is renamed, to BB611. Every other model in this list keeps its own
                // number.
                xpropCamera[n].ModelNo = ( xnModelNo[n] == (int)MODEL_NO.BL302 ) ? (int)MODEL_NO.BB611 : xnModelNo[n];
                // No CopyFromBuffAll here. Type and version come from the SaCamStdafx2 getters for
                // slot n, and copy_sys502 is called with slot n.
                xpropCamera[n].camType = SaCamStdafx2.get_ss_camType(n);
                xpropCamera[n].Version = SaCamStdafx2.get_ss_camVersion(n);
                CamNP502Ext.copy_sys502(257, n);
                break;
            // For unknown models, xpropCamera[n] is left as it was.
            default:
                break;
            }
            break;
        }

    }
    #endregion
	}
}
