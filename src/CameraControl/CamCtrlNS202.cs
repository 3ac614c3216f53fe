/*
 * Camera model 3 variant of CamCtrl that changes three update steps. First, it waits 60 seconds,
 * checking for abort once a second, before the shared reboot wait. Second, it appends a display
 * position to the date-time CGI built by the base class. Third, it replaces the VMD area CGI with
 * a fixed string that sets only area 1. CamCtrlNS202A inherits all three.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Web;
using System.Diagnostics;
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
    /// NS202カメラコントロールクラス
    /// </summary>
    public class CamCtrlNS202 : CamCtrl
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
        /// NS202:3
        /// NS202A:4（未使用）
        /// </remarks>
        override public int ModelNo
        {
            get
            {
                return 3;
            }
      }
    #endregion

  #endregion

  #region 内部メソッド
  #region イベント処理
  #region カメラ本体更新の処理
  #region 再起動待ち
  /// <summary>
  /// 再起動を待つ
  /// </summary>
            /// <returns>
            /// 待ち合わせ成功時には0、中断時には0以外を返す
            /// </returns>
            /// <remarks>
            /// 60秒待ってから、共通の再起動待ちを行う。待っている間に中断されたときは中断を返す。
            /// </remarks>
            protected override int WaitForReboot()
            {
                // 再起動するまで60秒間待つ
                int SPAN = 0;
                // m_IsAbort is polled before each one-second sleep, so an abort is noticed within
                // about a second. Sixty passes give roughly 60 seconds before the base wait
                // starts.
                do
                {
                    if (true == m_IsAbort)
                    {
                        Debug.WriteLine("再起動待ち中断(i-PROカメラ:NS202)");
                        // On abort the result is made from 5000 and 5061 by MakeDllRetCode, and
                        // base.WaitForReboot is never reached.
                        return DeviceCtrl.MakeDllRetCode(5000, 5061);
                    }
                    System.Threading.Thread.Sleep(1000);    // １sec待つ
                    SPAN++;
                } while (SPAN < 60);

                return base.WaitForReboot();
            }
            #endregion   // 再起動待ち
      #endregion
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
      // The date-time CGI is expected to be element 0. That index is read only when the list is
      // non-empty and property 17 is flagged for upload.
      if ((true == camProp.UploadTargetFlag[17]) && (1 <= strCGITexts.Count))
      {  // 撮像日時の設定を行う → 撮像日時のCGIの作成に成功したときだけ処理する
        // CGIType 16 confirms that element 0 is the date-time entry before its parameters are
        // extended.
        if (16 == strCGITexts[0].CGIType)
        {  // 撮像日時のCGIの文字列の作成に成功したとき
          CGIText cgiTex = strCGITexts[0];
          // The text is appended to an existing query string, hence the leading ampersand.
          cgiTex.CGIParm += "&display_place=ul";
        }
      }
      //--// 機種依存処理（end）
      
      // 正常終了
      return 0;
    }
    #endregion

    #region CGI文字列の作成：CGI文字列リストへの領域の追加
    /// <summary>
    /// CGI文字列リストへの領域の追加
    /// </summary>
    /// <param name="deviceProperty">展開したレジストリのプロパティ情報</param>
    /// <param name="strCGITexts">作成したCGI文字列</param>
    /// <returns>DLLの戻り値</returns>
    /// <remarks>Upload()から呼び出される。CGIコマンドの一部を使用する場合にオーバーライドして使用する</remarks>
    protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
    {
      //*****
      // エリア2以降は本体設定値を参照するのでアップロード対象にしないなど、
      // 一部対象外とする処理を実装する。
      //*****
      PropCamera camProp = (PropCamera)deviceProperty;
      // Unlike CamCtrlNP24x, property 59's flag and value are not checked. Area 1's state
      // (property 60, item 0) is sent whenever property 60 is marked for upload.
      if (false == camProp.UploadTargetFlag[60])
      {   // アップロード対象ではない
          // Nothing is added to the list, and success is reported.
          return 0;
      }

      CGIText cgiText = new CGIText();
      cgiText.CGIName = GetCgiName(eCGIKinds.CamCgiVmdArea);
      // カメラ本体設定との整合性を取るために、1つ分しか設定しない
      if (true == (bool)(camProp.GetValue(60, 0)))
      {   // 変化検出を有効に設定
          // Enabling also fixes sensitivity at mid instead of reading property 61.
          cgiText.CGIParm = "preno=0&area1_state=enable&area_sens=mid";
      }
      else
      {   // 変化検出を無効に設定
          // Disabling sends no sensitivity parameter.
          cgiText.CGIParm = "preno=0&area1_state=disable";
      }
      strCGITexts.Add(cgiText);
      
      return 0;
    }
    #endregion CGI文字列の作成：CGI文字列リストへの領域の追加
    #endregion プロパティの反映先

  #endregion 内部メソッド
    }
}
