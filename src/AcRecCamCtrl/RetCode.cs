namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    /// <summary>
    /// Class and detail values of the camera control's own results (Ok, Ok is the success code
    /// MakeDllRetCode(ERR_NO, ERR_NO)).
    /// </summary>
    public enum RetCode
    {
        Ok = 5000,
        NotImplement = 5001,
    }
}
