/*
 * Result of uploading camera properties: 0 for success, 1 for any error.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラカメラ登録処理 ※nRetは下位ビット16進数４桁までしか使用しない
    /// </summary>
    public enum eRET_UPLOADCAMERAPROPERTY
    {
        OK          = 0,
        ERR         = 1,
    }
}
