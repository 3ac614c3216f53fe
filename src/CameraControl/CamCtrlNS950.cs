/*
 * Camera model 6 variant of CamCtrl that lengthens both update waits and adjusts the date-time
 * CGI. It sleeps a fixed 240 seconds before the base firmware-update wait and 45 seconds before
 * the base reboot wait. After the base class builds the date-time CGI, it appends a display
 * position to it in the same way as CamCtrlNS202. CamCtrlNW960 inherits all of this.
 */
using System;
using System.Collections.Generic;
using System.Net;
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
    /// NS950カメラコントロールクラス
    /// </summary>
    public class CamCtrlNS950 : CamCtrl
    {
        #region プロパティ
        #region ModelNo
        /// <summary>
        /// カメラ機種を取得する
        /// </summary>
        /// <returns>カメラ機種</returns>
        /// <remarks>
        /// NP244:1（未使用）
        /// NPW110:2（未使用）
        /// NS202:3（未使用）
        /// NS202A:4（未使用）
        /// NS205:5（未使用）
        /// NS950:6
        /// NW960:7（未使用）
        /// </remarks>
        override public int ModelNo
        {
            get
            {
                return 6;
            }
        }
        #endregion   // プロパティ
        #endregion

        #region 内部メソッド
        #region ファームウェア更新の処理
        #region 更新の終了待ち
        /// <summary>
        /// ファームウェアの更新終了を待つ処理
        /// </summary>
        /// <param name="iPAddress">IPAddress</param>
        /// <param name="httpPortNo">ポート番号</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">ユーザーパスワード</param>
        /// <returns>処理の結果</returns>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // 240秒待つ
            System.Threading.Thread.Sleep(240000);

            // The 240-second sleep blocks the calling thread without checking m_IsAbort. The
            // address, port and credentials are passed to the base unchanged.
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }
        #endregion
        #endregion

        #region カメラ本体更新の処理
        #region 再起動待ち
        /// <summary>
        /// 再起動を待つ
        /// </summary>
        /// <returns>
        /// 待ち合わせ成功時には0、中断時には0以外を返す
        /// </returns>
        /// <remarks>
        /// 45秒待ってから、共通の再起動待ちを行う。
        /// </remarks>
        protected override int WaitForReboot()
        {
            // 45秒待つ
            System.Threading.Thread.Sleep(45000);

            // Unlike the one-second polling in CamCtrlNS202, this 45-second sleep runs to its end
            // without checking m_IsAbort.
            return base.WaitForReboot();
        }
        #endregion   // 再起動待ち
        #endregion

        #region プロパティの反映先
        #region CGI文字列の作成：撮像日時
        /// <summary>
        /// 撮像日時表示の作成
        /// </summary>
        /// <param name="deviceProperty">展開したレジストリのプロパティ情報</param>
        /// <param name="strCGITexts">作成したCGI文字列</param>
        /// <returns>DLLの戻り値</returns>
        /// <remarks>
        /// 撮像日時の表示位置を左上（display_place=ul）にする
        /// </remarks>
        protected override int CreateCgiTextDateTime(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            //--// 機種非依存処理（begin）
            int nRet = base.CreateCgiTextDateTime(deviceProperty, ref strCGITexts);   // 機種非依存処理（end）
            // A base failure is returned before the list is touched.
            if (nRet != 0)
            {
                return nRet;
            }

            //--// 機種依存処理（begin）
            PropCamera camProp = (PropCamera)deviceProperty;
            // The date-time CGI is expected to be element 0. That index is read only when the list
            // is non-empty and property 17 is flagged for upload.
            if ((true == camProp.UploadTargetFlag[17]) && (1 <= strCGITexts.Count))
            {  // 撮像日時の設定を行う → 撮像日時のCGIの作成に成功したときだけ処理する
                // CGIType 16 confirms that element 0 is the date-time entry before its parameters
                // are extended.
                if (16 == strCGITexts[0].CGIType)
                {  // 撮像日時のCGIの文字列の作成に成功したとき
                    CGIText cgiTex = strCGITexts[0];
                    // The text is appended to an existing query string, hence the leading
                    // ampersand.
                    cgiTex.CGIParm += "&display_place=ul";
                }
            }
            //--// 機種依存処理（end）

            // 正常終了
            return 0;
        }
        #endregion
        #endregion

        #endregion 内部メソッド
    }
}
