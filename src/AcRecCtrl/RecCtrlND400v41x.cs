/*
 * Recorder control for the v41x level of ND400. Base constructors run first, so m_tblCamModel
 * already holds every entry added by v32x, v33x and v34x before the six added here. Both factory
 * methods return v41x-specific property and data-file objects.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    #region オブジェクト宣言

    public class RecCtrlND400v41x : RecCtrlND400v34x
    {
        #region コンストラクタ、デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecCtrlND400v41x()
        {
            // If any Add throws, the flag stays false and the finally block disposes the base
            // before the exception propagates.
            bool initialized = false;
            try
            {
                // カメラ型番 ※ND400
                m_tblCamModel.Add(126, 102);
                m_tblCamModel.Add(130, 103);
                m_tblCamModel.Add(127, 104);
                m_tblCamModel.Add(131, 105);
                m_tblCamModel.Add(128, 106);
                m_tblCamModel.Add(132, 107);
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
            return new RecPropertiesNd4V41x();
        }

        /// <summary>
        /// データファイル操作コントロール生成 ※virtual
        /// </summary>
        protected override DataFileCtrl CreateDataFileControl()
        {
            return new DataFileNd4V41x();
        }

        #endregion
    }

    #endregion
}
