/*
 * Camera model 7 variant that overrides only ModelNo to report 7. From CamCtrlNS950 it takes the
 * 240-second firmware-update wait, the 45-second wait before the reboot wait, and the display
 * position appended to the date-time CGI.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Web;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole;
using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileOp;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// NW960カメラコントロールクラス
    /// </summary>
    public class CamCtrlNW960 : CamCtrlNS950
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
        /// NS950:6（未使用）
        /// NW960:7
        /// </remarks>
        override public int ModelNo
        {
            get
            {
                return 7;
            }
        }
        #endregion   // プロパティ
        #endregion
    }
}
