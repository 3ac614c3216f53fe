/*
 * Supplies the model-specific behaviour for camera model 1 on top of CamCtrl: a value-conversion
 * entry for device property 31, and the CGI text that uploads the VMD area settings.
 * CreateCgiTextVmdArea reads properties 59, 60, 61 and 63 from the PropCamera it is given. It
 * turns each value into a parameter string through CreateCGIParm and joins the strings with
 * CombainCGIParms into one CGIText, which it appends to the caller's list. A nonzero code from any
 * CreateCGIParm call is returned at once, and nothing is appended.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Web;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole;
using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileOp;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// NP24x/NP244EOカメラコントロールクラス
    /// </summary>
    public class CamCtrlNP24x : CamCtrl
    {
        #region プロパティ
        #region ModelNo
        /// <summary>
        /// カメラ機種を取得する
        /// </summary>
        /// <returns>カメラ機種</returns>
        /// <remarks>
        /// NP244:1
        /// NPW110:2（未使用）
        /// NS202:3（未使用）
        /// NS202A:4（未使用）
        /// </remarks>
        override public int ModelNo
        {
            get
            {
                return 1;
            }
        }
        #endregion   // プロパティ
        #endregion

        #region publicメソッド
        #region コンストラクタ
        /// <summary>
        /// コンストラタ
        /// </summary>
        public CamCtrlNP24x()
        {

        }
        #endregion
        #endregion   // publicメソッド

        #region protectedメソッド
        #region 固有デバイスプロパティ値変換テーブル：音声入力の作成
        /// <summary>
        /// 固有デバイスプロパティ値変換テーブル：音声入力の作成
        /// </summary>
        protected override void CreateDeviceValTableAudioEnable()
        {
            // The keys and values are opposite 0/1 values, so a lookup through this table inverts
            // the flag: key 1 gives 0 and key 0 gives 1.
            Dictionary<int, object> hash = new Dictionary<int, object>();
            // CGIの設定値を追加する
            hash.Add(1, 0);
            hash.Add(0, 1);
            // DeviceValTableに「音声入力」のデバイスマスター値とHashTableを追加する
            m_DeviceValTable.Add(31, hash);
        }
        #endregion

        #region CGI文字列の作成：CGI文字列リストへの領域の追加
        /// <summary>
        /// CGI文字列リストへの領域の追加
        /// </summary>
        /// <param name="deviceProperty">展開したレジストリのプロパティ情報</param>
        /// <param name="strCGITexts">作成したCGI文字列</param>
        /// <returns>DLLの戻り値</returns>
        /// <remarks>
        /// Upload()から呼び出される。CGIコマンドの一部を使用する場合にオーバーライドして使用する。
        /// </remarks>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // tmp receives the output of every CreateCGIParm call and is copied into CGIParms
            // after each successful call.
            string tmp = null;
            List<string> CGIParms = new List<string>();
            PropCamera camProp = (PropCamera)deviceProperty;
            // This check and the next return 0 without adding a CGIText, so the caller's list is
            // unchanged and success is reported.
            if (false == camProp.UploadTargetFlag[59])
            {   // 本機種のアップロード対象ではない
                return 0;
            }
            // Property 59 is unboxed to bool, so it must hold a bool whenever it is flagged for
            // upload.
            if (false == (bool)camProp.GetValue(59))
            {   // 変化検出機能が設定されていない
                return 0;
            }
            if (true == camProp.IsSupportProperty(camProp.ModelNo, 63))
            {   // 変化検出エリア： 変化検出エリアの設定が可能
                // This is the number of area slots. CGI area numbers start at 1, while GetValue
                // indexes start at 0, hence nLoop - 1.
                int nMaxVal = camProp.GetMaximumPropertyItemCount(63);
                tmp = null;
                if (0 < nMaxVal)
                {   // 設定個数あり
                    for (int nLoop = 1; nLoop <= nMaxVal; nLoop++)
                    {
                        // Empty slots are skipped without renumbering. If slot index 1 is null,
                        // area 2 is simply absent and area 3 still goes out as area 3.
                        if (null != camProp.GetValue(63, nLoop - 1))
                        {   // 設定データあり
                            AlarmVmdArea alarmVmdArea = (AlarmVmdArea)camProp.GetValue(63, nLoop - 1);
                            int nRet;
                            // Each area yields four parameters in fixed order: top-left X,
                            // top-left Y, bottom-right X, bottom-right Y. A failure on any of them
                            // returns that code and drops every parameter gathered so far.
                            nRet = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, nLoop, (alarmVmdArea.PosTopLeft).X, ref tmp);
                            if (0 != nRet)
                            {
                                return nRet;
                            }
                            CGIParms.Add(tmp);
                            nRet = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, nLoop, (alarmVmdArea.PosTopLeft).Y, ref tmp);
                            if (0 != nRet)
                            {
                                return nRet;
                            }
                            CGIParms.Add(tmp);
                            nRet = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, nLoop, (alarmVmdArea.PosBottomRight).X, ref tmp);
                            if (0 != nRet)
                            {
                                return nRet;
                            }
                            CGIParms.Add(tmp);
                            nRet = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, nLoop, (alarmVmdArea.PosBottomRight).Y, ref tmp);
                            if (0 != nRet)
                            {
                                return nRet;
                            }
                            CGIParms.Add(tmp);
                        }
                    }
                }
            }
            // 変化検出する/しない
            if (true == camProp.IsSupportProperty(camProp.ModelNo, 60))
            {   // 変化検出する/しないの設定が可能
                tmp = null;
                // The item count of property 63, not of property 60, bounds this loop, so states
                // are read for as many slots as there are area coordinates.
                int nMaxVal = camProp.GetMaximumPropertyItemCount(63);
                int nLoop = 0;
                if (0 < nMaxVal)
                {   // 設定個数あり
                    // A do-while is safe here only because nMaxVal > 0 was checked first. nLoop
                    // starts at 0, so index 0 is sent as area 1.
                    do
                    {
                        if (null != camProp.GetValue(60, nLoop))
                        {   // 設定データあり
                            int nRet;
                            // true is sent as 1 and false as 0.
                            nRet = CreateCGIParm(eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, nLoop + 1, (bool)camProp.GetValue(60, nLoop) ? 1 : 0, ref tmp);
                            if (0 != nRet)
                            {
                                return nRet;
                            }
                            CGIParms.Add(tmp);
                        }
                        nLoop++;
                    } while (nLoop < nMaxVal);
                }
            }
            // 変化検出感度
            if (true == camProp.IsSupportProperty(camProp.ModelNo, 61))
            {   // 変化検出感度の設定が可能
                // Only item 0 is read, because sensitivity is a single value rather than one per
                // area. It uses the CreateCGIParm overload that takes no value kind and no area
                // number.
                if (null != camProp.GetValue(61, 0))
                {   // パラメータあり
                    int nRet;
                    tmp = null;
                    nRet = CreateCGIParm(eCamParamKinds.CamParmVmdDetectSensitive, (int)camProp.GetValue(61, 0), ref tmp);
                    if (0 != nRet)
                    {
                        return nRet;
                    }
                    CGIParms.Add(tmp);
                }
            }
            // 連結して1つにする
            CGIText cgiText = new CGIText();
            cgiText.CGIName = GetCgiName(eCGIKinds.CamCgiVmdArea);
            cgiText.CGIParm = CombainCGIParms(CGIParms);
            strCGITexts.Add(cgiText);
            return 0;
        }
        #endregion CGI文字列の作成：CGI文字列リストへの領域の追加

        #endregion protectedメソッド

    }
}
