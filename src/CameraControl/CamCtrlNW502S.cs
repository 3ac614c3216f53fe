/*
 * Declares a camera control class that adds nothing to CamCtrlNP502: its only member is a
 * parameterless constructor calling the base one, so all behaviour is inherited.
 */
using System.Configuration.Assemblies;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Web;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing.Printing;

using Lorvolin.Bus.AdminConsole;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;

using System.Web.Configuration;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ制御クラス
    /// </summary>
    public class CamCtrlNW502S : CamCtrlNP502
    {
#region コンストラクタ

        public CamCtrlNW502S()
            : base()
        {
        }

#endregion
    }
}
