/*
 * Recorder control for the v33x level of ND400. It derives from RecCtrlND400v32x and adds three
 * camera model mappings to the inherited m_tblCamModel table. It also overrides the two factory
 * methods so that the v33x property and data-file objects are created.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    #region オブジェクト宣言

    public class RecCtrlND400v33x : RecCtrlND400v32x
    {
        #region コンストラクタ、デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecCtrlND400v33x()
        {
            // The flag stays false if any Add throws, so the finally block disposes the base
            // before the exception leaves the constructor.
            bool initialized = false;
            try
            {
                // カメラ型番 ※ND400
                m_tblCamModel.Add(115, 92);
                m_tblCamModel.Add(118, 93);
                m_tblCamModel.Add(116, 94);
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
            return new RecPropertiesNd4V33x();
        }

        /// <summary>
        /// データファイル操作コントロール生成 ※virtual
        /// </summary>
        protected override DataFileCtrl CreateDataFileControl()
        {
            return new DataFileNd4V33x();
        }

        #endregion
    }

    #endregion
}
