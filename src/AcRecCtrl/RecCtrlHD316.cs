/*
 * Recorder control for the HD316 that reuses all HD300 behavior and reports model code 5.
 * RecCtrlHD300.UpdateFirmware refuses that code with its error result.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>
    /// HD316向けレコーダコントロールクラス
    /// </summary>
    /// <remarks></remarks>
    public class RecCtrlHD316 : RecCtrlHD300
    {
        /// <summary>
        /// デバイスの機種コード取得
        /// </summary>
        public override int ModelNo
        {
            get { return 5; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks></remarks>
        public RecCtrlHD316()
            : base()
        {
        }
    }
}
