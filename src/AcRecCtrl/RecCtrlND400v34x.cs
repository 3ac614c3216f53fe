/*
 * Recorder control for the v34x level of ND400. Base constructors run first, so m_tblCamModel
 * holds the v32x and v33x entries before the seven added here. It creates its own property object,
 * RecPropertiesNd4V34x.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    #region オブジェクト宣言

    public class RecCtrlND400v34x : RecCtrlND400v33x
    {
        #region コンストラクタ、デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecCtrlND400v34x()
        {
            // Any exception from these Add calls leaves the flag false, so the base is disposed
            // before it propagates.
            bool initialized = false;
            try
            {
                // カメラ型番 ※ND400
                m_tblCamModel.Add(117, 95);
                m_tblCamModel.Add(120, 96);
                m_tblCamModel.Add(119, 97);
                m_tblCamModel.Add(121, 98);
                m_tblCamModel.Add(122, 99);
                m_tblCamModel.Add(123, 100);
                m_tblCamModel.Add(124, 101);
                initialized = true;
            }
            finally
            {
                if (false == initialized)
                {
                    base.Dispose(true);
                }
            }
        }

        #endregion

        #region virtual メソッド スタブ

        /// <summary>
        /// 録画コントロールプロパティ生成 ※virtual
        /// </summary>
        protected override RecProperties CreateRecorderProperty()
        {
            return new RecPropertiesNd4V34x();
        }

        /// <summary>
        /// データファイル操作コントロール生成 ※virtual
        /// </summary>
        protected override DataFileCtrl CreateDataFileControl()
        {
            // The data-file control is the same v33x class the parent creates; only the property
            // object differs at this level.
            return new DataFileNd4V33x();
        }

        #endregion
    }

    #endregion
}
