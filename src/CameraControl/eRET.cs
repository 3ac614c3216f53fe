/*
 * Public camera control result codes: 0 is success and values 1 to 3 name distinct failures.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    #region オブジェクト宣言

    #region eRET
    public enum eRET
    {
        OK                      =  0,
        ERR                     =  1,
        ERR_BAD_PARM            =  2,   // 不正引数
        ERR_CGI_NOT_SUPPORT     =  3,
    }
    #endregion
    #endregion
}
