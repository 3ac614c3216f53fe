/*
 * Camera model 4 variant that overrides only ModelNo. Everything else comes from CamCtrlNS202: the
 * 60-second abortable reboot wait, the display position added to the date-time CGI, and the fixed
 * VMD CGI that sets area 1 only.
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
    /// NS202Aカメラコントロールクラス
    /// </summary>
    public class CamCtrlNS202A : CamCtrlNS202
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
        /// NS202A:4
        /// </remarks>
        override public int ModelNo
        {
            get
            {
                return 4;
            }
        }
        #endregion   // プロパティ
        #endregion
    }
}
