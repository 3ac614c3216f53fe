/*
 * Controller for model number 21 that inherits all CamCtrlNT304 behaviour and changes only the
 * JPEG channel term. Its CreateCgiTextJpeg runs the NT304 version first, which builds the JPEG
 * entries and appends that class's ch_jpeg term. It then appends its own ch_jpeg term to the first
 * entry.
 */
using System;
using System.Collections.Generic;

using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// NT314ユークラスです。
    /// </summary>
    public class CamCtrlNT314 : CamCtrlNT304
    {
        #region イニシャライズ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CamCtrlNT314()
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// モデル番号プロパティです。
        /// </summary>
        public override int ModelNo { get { return 21; } }
        #endregion

        #region CGIテキスト作成用メソッド
        /// <summary>
        /// CGIテキスト生成 JPEG。
        /// </summary>
        /// <param name="deviceProperty">デバイスのプロパティ</param>
        /// <param name="strCGITexts">CGIテキストリスト</param>
        /// <returns>0:成功、0以外:エラー</returns>
        protected override int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera prop = (PropCamera)deviceProperty;

            // base here is the NT304 override, so its error codes and its empty-list case pass
            // through unchanged.
            int retValue = base.CreateCgiTextJpeg(prop, ref strCGITexts);
            if (0 != retValue)
            {
                return retValue;
            }

            if (0 >= strCGITexts.Count)
            {
                return 0;
            }

            string strCGIParm = strCGITexts[0].CGIParm;
            // The NT314 model itself sends channel 1. Other model numbers subtract 16, so 18 gives
            // ch_jpeg=2.
            if ((int)ModelKindNo.Model_NT314 == prop.ModelNo)
            {
                //ch_jpegの座標定義値は1スタート
                strCGIParm = strCGIParm + string.Format(null, "&ch_jpeg={0:d}", 1);
            }
            else
            {
                strCGIParm = strCGIParm + string.Format(null, "&ch_jpeg={0:d}", prop.ModelNo - 16);
            }

            // Writes the extended string back into the first entry of the caller's list.
            strCGITexts[0].CGIParm = strCGIParm;

            return 0;
        }

        #endregion
    }
}
