/*
 * Message identifiers; the only entry, BarBar, has the value 10000002.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    /// <summary>
    /// メッセージ定義
    /// </summary>
    public enum WordID
    {
        BarBar                 = 10000002,
    }
}
