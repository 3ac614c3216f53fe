/*
 * Adds a step that sets the easy IP valid time to the inherited upload CGI ordering.
 * CreateUploadCgiSequence lets the base class fill m_CgiCamGroupKindTable first. It then puts a
 * Basic group with only that step in front of the table. The step builds its text through the
 * overridable CreateCgiTextBasicIpEasyValidTime, which here hands straight to the base.
 */
#region Using

using System.Collections.Generic;

using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

#endregion

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// 最新CGI用NP25x操作制御(モデルによらず共通)
    /// </summary>
    public class CamCtrlNP24xLatest : CamCtrlNP24x
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlNP24xLatest() : base()
        {
        }

        #endregion

        #region Actions

        /// <summary>
        /// アップロードのCGI実行順テーブルを作成する
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            // NP25XX共通
            base.CreateUploadCgiSequence();

            // 基本
            CgiCamInfo[] basicCgiInfo = new CgiCamInfo[] { 
                                // かんたんIP設定
                                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiIpEasyValidTime
                                              , false
                                              , eErrClasses.ErrClsCgiEasyIpSet
                                              , CreateCgiTextBasicIpEasyValidTime),
                                             // 他CGIはCamCtrlNP24xに登録
                                           };
            // Inserting at index 0 after the base call makes this Basic group the first entry. For
            // example, if the base left groups A and B, the table becomes Basic, A, B.
            m_CgiCamGroupKindTable.Insert(0, new CgiCamGroupKind(UploadGroupType.Basic, basicCgiInfo));
        }

        /// <summary>
        /// かんたんIP有効時間をセットするCGIを作成
        /// </summary>
        /// <param name="deviceProperty">機器のプロパティ</param>
        /// <param name="strCGITexts">CGI用文字列格納配列</param>
        /// <returns>CGI文字列の数</returns>
        protected override int CreateCgiTextBasicIpEasyValidTime(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Returns the base count unchanged. Because the list goes by ref, any list the base
            // assigns reaches the caller. The delegate registered above is bound to this virtual
            // method, so a further subclass override would be used instead.
            return base.CreateCgiTextBasicIpEasyValidTime(deviceProperty, ref strCGITexts);
        }
        #endregion

    }
}
