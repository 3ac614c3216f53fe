namespace Lorvolin.Bus.AdminConsole.AcDocument
{
    /// <summary>
    /// Settings of a setup-file recorder (ND400 family), one class per firmware version; the
    /// recorder control of a version creates its class (CreateRecorderProperty).
    /// </summary>
    public class RecProperties
    {
    }

    /// <summary>
    /// ND400 firmware v1.2x settings.
    /// </summary>
    public class RecPropertiesNd4V12x : RecProperties
    {
    }

    /// <summary>
    /// ND400 firmware v2.0x settings.
    /// </summary>
    public class RecPropertiesNd4V20x : RecPropertiesNd4V12x
    {
    }

    /// <summary>
    /// ND400 firmware v2.1x settings.
    /// </summary>
    public class RecPropertiesNd4V21x : RecPropertiesNd4V20x
    {
    }

    /// <summary>
    /// ND400 firmware v2.2x settings.
    /// </summary>
    public class RecPropertiesNd4V22x : RecPropertiesNd4V21x
    {
    }

    /// <summary>
    /// ND400 firmware v2.4x settings.
    /// </summary>
    public class RecPropertiesNd4V24x : RecPropertiesNd4V22x
    {
    }

    /// <summary>
    /// ND400 firmware v2.5x settings.
    /// </summary>
    public class RecPropertiesNd4V25x : RecPropertiesNd4V24x
    {
    }

    /// <summary>
    /// ND400 firmware v3.0x settings.
    /// </summary>
    public class RecPropertiesNd4V30x : RecPropertiesNd4V25x
    {
    }

    /// <summary>
    /// ND400 firmware v3.1x settings.
    /// </summary>
    public class RecPropertiesNd4V31x : RecPropertiesNd4V30x
    {
    }

    /// <summary>
    /// ND400 firmware v3.2x settings.
    /// </summary>
    public class RecPropertiesNd4V32x : RecPropertiesNd4V31x
    {
    }

    /// <summary>
    /// ND400 firmware v3.3x settings.
    /// </summary>
    public class RecPropertiesNd4V33x : RecPropertiesNd4V32x
    {
    }

    /// <summary>
    /// ND400 firmware v3.4x settings.
    /// </summary>
    public class RecPropertiesNd4V34x : RecPropertiesNd4V33x
    {
    }

    /// <summary>
    /// ND400 firmware v4.1x settings.
    /// </summary>
    public class RecPropertiesNd4V41x : RecPropertiesNd4V34x
    {
    }
}
