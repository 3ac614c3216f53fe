/*
 * Result of starting a camera property download: 0 for success, four numbered errors from 1 to 4.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラカメラ登録処理 ※nRetは下位ビット16進数４桁までしか使用しない
    /// </summary>
    public enum eRET_STARTDOWNLOADCAMERAPROPERTY
    {
        OK              = 0,
        ERR_1           = 1,
        ERR_2           = 2,
        ERR_3           = 3,
        ERR_4           = 4,
    }
}
