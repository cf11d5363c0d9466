/// <summary>
/// The three drive layouts: rear, front or all wheels.
/// </summary>
public enum DriveType
{
    RearWheelDrive,
    FrontWheelDrive,
    AllWheelDrive
}
