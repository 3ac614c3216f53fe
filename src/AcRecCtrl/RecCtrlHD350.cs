/*
 * Recorder control for the HD350 that reuses all HD300 behavior and reports model code 7.
 * RecCtrlHD300.UpdateFirmware accepts that code for the base update.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>
    /// HD350向けレコーダコントロールクラス
    /// </summary>
    public class RecCtrlHD350 : RecCtrlHD300
    {
        /// <summary>
        /// デバイスの機種コード取得
        /// </summary>
        public override int ModelNo
        {
            get { return 7; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks></remarks>
        public RecCtrlHD350()
            : base()
        {
        }
    }
}
