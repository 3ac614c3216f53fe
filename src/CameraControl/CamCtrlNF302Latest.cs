/*
 * Extends the NF302 camera control so that uploads also send the IP easy-setting valid time and
 * build the VMD CGI text from area, state and sensitivity values. CreateUploadCgiSequence lets the
 * base build its group table, then adds a Basic group holding the valid-time CGI.
 * CreateCgiTextVmdArea reads each supported VMD item from the device property and collects
 * parameter strings in one list. It emits a single CGI text only when that list is not empty. A
 * nonzero code from CreateCGIParm ends the build at once and is returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// IPネットワークカメラ（NF302）の制御機能
    /// </summary>
    public class CamCtrlNF302Latest : CamCtrlNF302
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlNF302Latest()
        {
        }
        #endregion

        #region 最新のプロパティシーケンスを作成する
        /// <summary>
        /// カメラアップロードシーケンスの作成
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            // The base table must exist before the insert below, which places the new group
            // relative to it.
            base.CreateUploadCgiSequence();

            //cgi系
            CgiCamInfo[] oCgiCamInfo = new CgiCamInfo[] {
                //ip設定
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiIpEasyValidTime, false, DeviceCtrl.eErrClasses.ErrClsCgiEasyIpSet, CreateCgiTextBasicIpEasyValidTime),
            };
            // Index 0 puts the Basic valid-time group ahead of every group the base call added.
            m_CgiCamGroupKindTable.Insert(0, new CgiCamGroupKind(CamCtrl.UploadGroupType.Basic, oCgiCamInfo));
        }
        #endregion

        #region VMD検出感度データテーブルを作成する
        /// <summary>
        /// VMD検出感度データテーブルの作成（本機種では作成しない）
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
        }
        #endregion


        #region ＣＧＩテキスト　ＢＡＳＩＣ　ＩＰ　ＶＡＬＩＤ　ＴＩＭＥ
        /// <summary>
        /// CGIテキスト　IP簡単設定有効時間の作成
        /// </summary>        
        /// <param name="deviceProperty">設定対象機器プロパティ</param>  
        /// <param name="strCGITexts">作成したCGIテキスト</param>
        protected override int CreateCgiTextBasicIpEasyValidTime(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Keeps the base text for this model while staying the method the valid-time entry
            // above refers to.
            return base.CreateCgiTextBasicIpEasyValidTime(deviceProperty, ref strCGITexts);
        }
        #endregion

        #region ＣＧＩテキストＶＭＤ制御アップロード
        /// <summary>
        /// CGIテキスト　VMD制御アップロードエリアの作成
        /// </summary>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            #region 変数定義
            bool boSupportProperty = true;

            PropCamera propCamera = (PropCamera)deviceProperty;

            // Nothing is built unless VmdEnable is marked for upload; returning 0 means no error
            // and no CGI text.
            if (false == deviceProperty.UploadTargetFlag[(int)PropCamera.ePropItemKind.VmdEnable])
            {
                return 0;
            }
            // VmdEnable is cast to bool, so its stored value must be a bool; a disabled VMD also
            // returns 0 with nothing added.
            if (false == (bool)deviceProperty.GetValue((int)PropCamera.ePropItemKind.VmdEnable))
            {
                return 0;
            }

            string strParm = null;
            List<string> list = new List<string>();
            int nRet;

            AlarmVmdArea alarmVmdArea;
            // This count bounds both the area loop and the state loop below.
            int nPropertyItemMaxCount = propCamera.GetMaximumPropertyItemCount((int)PropCamera.ePropItemKind.VmdArea);
            #endregion

            #region VMDエリアの作成
            // 地域の拡張
            if (boSupportProperty == propCamera.IsSupportProperty(propCamera.ModelNo, (int)PropCamera.ePropItemKind.VmdArea))
            {
                strParm = null;
                // The do-while body would run once even for a count of 0, so this check keeps it
                // from running on an empty table.
                if (0 < nPropertyItemMaxCount)
                {
                    // n is the 1-based area number sent to the camera, while GetValue takes n - 1
                    // as the item index. With a count of 4, items 0 to 3 become areas 1 to 4.
                    int n = 1;
                    do
                    {
                        object value = deviceProperty.GetValue((int)PropCamera.ePropItemKind.VmdArea, (n - 1));
                        // A null item is skipped but n still advances. If item 1 is null, item 2
                        // is still sent as area 3.
                        if (null != value)
                        {
                            alarmVmdArea = (AlarmVmdArea)value;

                            // VmdAreaULX
                            nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, n, alarmVmdArea.PosTopLeft.X, ref strParm);
                            // The first failing coordinate returns its code, and parameters
                            // already collected are dropped.
                            if (0 != nRet) { return nRet; }
                            // strParm is reused as the output of every CreateCGIParm call, so each
                            // result is added before the next call overwrites it.
                            list.Add(strParm);

                            // VmdAreaULY
                            nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, n, alarmVmdArea.PosTopLeft.Y, ref strParm);
                            if (0 != nRet) { return nRet; }
                            list.Add(strParm);

                            // VmdAreaBRX
                            nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, n, alarmVmdArea.PosBottomRight.X, ref strParm);
                            if (0 != nRet) { return nRet; }
                            list.Add(strParm);

                            // VmdAreaBRY
                            nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, n, alarmVmdArea.PosBottomRight.Y, ref strParm);
                            if (0 != nRet) { return nRet; }
                            list.Add(strParm);
                        }
                        n++;
                    } while (n - 1 < nPropertyItemMaxCount);
                }
            }
            #endregion

            #region 設定の作成
            if (boSupportProperty == propCamera.IsSupportProperty(propCamera.ModelNo, (int)PropCamera.ePropItemKind.VmdState))
            {
                strParm = null;
                int n = 0;

                if (0 < nPropertyItemMaxCount)
                {
                    do
                    {
                        object value;
                        value = deviceProperty.GetValue((int)PropCamera.ePropItemKind.VmdState, n);
                        if (null != value)
                        {
                            // The camera takes the state as a number: true becomes 1 and false
                            // becomes 0.
                            int nVmdState = (bool)value ? 1 : 0;
                            // n is 0-based here, so n + 1 gives the same area numbering as the
                            // area loop.
                            nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, (n + 1), nVmdState, ref strParm);
                            if (0 != nRet) { return nRet; }
                            list.Add(strParm);
                        }
                        ++n;
                    } while (n < nPropertyItemMaxCount);
                }
            }
            #endregion

            #region 感度の作成
            if (boSupportProperty == propCamera.IsSupportProperty(propCamera.ModelNo, (int)PropCamera.ePropItemKind.VmdDetectSensitive))
            {
                object value;
                // Only item 0 is read, as a single sensitivity value, and it must hold an int.
                value = deviceProperty.GetValue((int)PropCamera.ePropItemKind.VmdDetectSensitive, 0);
                if (null != value)
                {
                    strParm = null;
                    // This overload takes no value kind or area number because the sensitivity is
                    // not per area.
                    nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, (int)value, ref strParm);
                    if (0 != nRet) { return nRet; }
                    list.Add(strParm);
                }
            }
            #endregion

            // 地域があれば作る
            if (0 < list.Count)
            {
                // CGIの名前を取って
                CGIText strCGIText = new CGIText();
                // All area, state and sensitivity parameters go into one CGI text under the VMD
                // CGI name.
                strCGIText.CGIName = GetCgiName((int)PropCamera.eCgiKinds.CgiVmd);
                // 作成した設定をくっつける
                strCGIText.CGIParm = CombainCGIParms(list);
                // それをだしてあげる
                strCGITexts.Add(strCGIText);
            }
            // 0 is returned both when text was added and when no parameter was built.
            return 0;
        }

        #endregion
    }
}
