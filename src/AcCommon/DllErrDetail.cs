namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Error details (low 16 bits) of the recorder's DLL return codes.
    /// SUCCESS is 5000, the detail of the success code (5000, 5000).
    /// </summary>
    public enum DllErrDetail
    {
        SUCCESS = 5000,
        INVALID_PARAMETERS = 5001,
        FAILED = 5002,
        TIME_OUT = 5003,
        CONNECTION_VOLUME_LIMIT_EXCEEDED = 5004,
        INVALID_REST_SETTING_VALUE = 5005,
        ILLEGAL_TYPE_REST_SETTING_FILE = 5006,
        PROHIBITED_CHANGES_DEVICE_MODEL_TYPE = 5007,
    }
}
