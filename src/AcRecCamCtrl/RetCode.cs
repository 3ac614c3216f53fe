namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    /// <summary>
    /// Class and detail values of the camera control's own results (Ok, Ok is the success code
    /// MakeDllRetCode(5000, 5000)).
    /// </summary>
    public enum RetCode
    {
        Ok = 5000,
        NotImplement = 5001,
    }
}
