/*
 * Recorder result codes: OK is 0 and each failure has its own value from 1 to 13, listed in
 * descending order.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    #region オブジェクト宣言

    #region eRET
    /// <summary>
    /// Declared internal, so it is visible only inside its own assembly.
    /// </summary>
    internal enum eRET
    {
        OK                      =  0,
        ERR_AUTHORIZATION       =  13,
        ERR_SYSTEM              =  12,
        ERR_OBJ_DISPOSED        =  11,
        ERR_IMAGE               =  10,
        ERR_PROTOCOL_VIORATION  =     9,
        ERR_NOT_SUPPORTED       =  8,
        ERR_SECURITY            =  7,
        ERR_FILE                =  6,
        ERR_WEB                 =  5,
        ERR_URI                 =  4,
        ERR_BAD_PARM            =  3,
        ERR_UNKNOWN             =  2,
        ERR                     =  1,
    }
    #endregion
    #endregion
}
