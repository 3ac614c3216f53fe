using System;
using System.Collections.Generic;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// NW484ユークラスです。
    /// </summary>
    public class CamCtrlNW484 : CamCtrl
    {
        /// <summary>
        /// モデル番号プロパティです。
        /// </summary>
        public override int ModelNo { get { return 5; } }

        /// <summary>
        /// NW484コントローラデフォルトコンストラクタです。
        /// </summary>
        public CamCtrlNW484()
        {
        }

        /// <summary>
        /// デバイスのファームウェア更新後の内部処理です。
        /// </summary>
        /// <param name="iPAddress">IPアドレス</param>
        /// <param name="httpPortNo">HTTPポート番号</param>
        /// <param name="userName">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <returns>0:成功, 0以外：エラー</returns>
        protected override int WaitForEndofUpdateFirmware(System.Net.IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // ディレイタイム文だけ待機(ハードの事情により)
            Thread.Sleep(240000);

            // 基底クラスの処理呼出
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// CGIテキスト生成 動体検知エリア。
        /// </summary>
        /// <param name="deviceProperty">デバイスのプロパティ</param>
        /// <param name="strCGITexts">CGIテキストリスト</param>
        /// <returns>0:成功、0以外:エラー</returns>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool b = true;
            PropCamera prop = (PropCamera)deviceProperty;
            // Nothing is added unless the detection state is both flagged for upload and true.
            if (false == prop.UploadTargetFlag[VMD_STATE])
            {
                return 0;
            }
            if (false == (bool)prop.GetValue(VMD_STATE))
            {
                return 0;
            }

            int retValue = 0;
            string strCGIParm;
            List<string> strCGIParms = new List<string>();

            //検知領域の座標枠数
            int frameCnt = prop.GetMaximumPropertyItemCount(VMD_AREA);

            if (b == prop.IsSupportProperty(prop.ModelNo, VMD_AREA))
            {
                // パラメタ作成 検出領域左上Ｘ座標
                // パラメタ作成 検出領域左上Ｙ座標
                // パラメタ作成 検出領域右下Ｘ座標
                // パラメタ作成 検出領域右下Ｙ座標

                strCGIParm = null;
                if (0 < frameCnt)
                {
                    // Frame numbers sent to the device start at 1, while property items start at
                    // 0. Item 0 is sent as frame 1, so three frames give keys 1 to 3.
                    for (int i = 1; (i - 1) < frameCnt; i++)
                    {
                        object objUloUly = prop.GetValue(VMD_AREA, i - 1);
                        // A missing item is skipped without renumbering, so a null at item 1
                        // leaves a gap at frame 2.
                        if (null == objUloUly)
                        {
                            continue;
                        }
                        // Each frame adds four values in order: upper-left X, upper-left Y,
                        // lower-right X, lower-right Y. The first nonzero code returns at once,
                        // and no area text is added.
                        AlarmVmdArea uloUly = (AlarmVmdArea)objUloUly;

                        // 検出領域左上Ｘ座標
                        retValue = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, i, uloUly.PosTopLeft.X, ref strCGIParm);
                        if (0 != retValue)
                        {
                            return retValue;
                        }
                        strCGIParms.Add(strCGIParm);

                        // 検出領域左上Ｙ座標
                        retValue = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, i, uloUly.PosTopLeft.Y, ref strCGIParm);
                        if (0 != retValue)
                        {
                            return retValue;
                        }
                        strCGIParms.Add(strCGIParm);

                        // 検出領域右下Ｘ座標
                        retValue = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, i, uloUly.PosBottomRight.X, ref strCGIParm);
                        if (0 != retValue)
                        {
                            return retValue;
                        }
                        strCGIParms.Add(strCGIParm);

                        // 検出領域右下Ｙ座標
                        retValue = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, i, uloUly.PosBottomRight.Y, ref strCGIParm);
                        if (0 != retValue)
                        {
                            return retValue;
                        }
                        strCGIParms.Add(strCGIParm);
                    }
                }
            }
            if (b == prop.IsSupportProperty(prop.ModelNo, VMD_FRAME_ENABLE))
            {
                // パラメタ作成 有効エリアチェック
                strCGIParm = null;
                if (0 < frameCnt)
                {
                    // Uses the same 1-based frame numbering as the area loop. Null items send
                    // nothing.
                    for (int i = 0; i < frameCnt; i++)
                    {
                        object objVmdKind = prop.GetValue(VMD_FRAME_ENABLE, i);
                        if (null != objVmdKind)
                        {
                            retValue = CreateCGIParm(eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, i + 1, ((bool)objVmdKind) ? 1 : 0, ref strCGIParm);
                            if (0 != retValue)
                            {
                                return retValue;
                            }
                            strCGIParms.Add(strCGIParm);
                        }
                    }
                }
            }
            if (b == prop.IsSupportProperty(prop.ModelNo, VMD_SENSITIVE))
            {
                // Only item 0 is read. A null value sends no sensitivity.
                object objVmdKind = prop.GetValue(VMD_SENSITIVE, 0);
                if (null != objVmdKind)
                {
                    // パラメタ作成 検知感度
                    strCGIParm = null;
                    retValue = CreateCGIParm(eCamParamKinds.CamParmVmdDetectSensitive, (int)objVmdKind, ref strCGIParm);
                    if (0 != retValue)
                    {
                        return retValue;
                    }
                    strCGIParms.Add(strCGIParm);
                }
            }

            // ListにCGI情報を追加
            CGIText st = new CGIText();
            st.CGIName = GetCgiName((int)eCGIKinds.CamCgiVmdArea);
            st.CGIParm = CombainCGIParms(strCGIParms);
            strCGITexts.Add(st);

            return 0;
        }

        /// <summary>
        /// CGIテキスト生成 日付・時刻。
        /// </summary>
        /// <param name="deviceProperty">デバイスのプロパティ</param>
        /// <param name="strCGITexts">CGIテキストリスト</param>
        /// <returns>0:成功、0以外:エラー</returns>
        protected override int CreateCgiTextDateTime(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool b = true;
            int retValue = base.CreateCgiTextDateTime(deviceProperty, ref strCGITexts);
            if (0 != retValue)
            {
                return retValue;
            }

            PropCamera prop = (PropCamera)deviceProperty;

            // NW484の場合には、タイムゾーンを日付時刻と同じグループで設定する
            // ※CGIは同じ。日付・時刻を先にセットするのでここで追記できる
            if (b == prop.UploadTargetFlag[TIMEZONE])
            {
                // Only the first entry is extended, and only when its type is the timezone CGI.
                // Otherwise the timezone flag has no effect here.
                if ((0 < strCGITexts.Count) && ((int)eCGIKinds.CamCgiDate == strCGITexts[0].CGIType))
                {
                    // CGIText is a class, so the appended text lands in the list entry without
                    // reassigning it.
                    CGIText st = strCGITexts[0];
                    st.CGIParm = st.CGIParm + "&display_place=ul";
                }
            }

            return 0;
        }
    }
}
