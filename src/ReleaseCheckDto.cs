/// <summary>
/// Server reply holding six boolean flags under short names, for a release check.
/// </summary>
public class ReleaseCheckDto
{
    public bool camp { get; set; }
    public bool agp { get; set; }
    public bool mag { get; set; }
    public bool simba { get; set; }
    public bool carsdk { get; set; }
    public bool fox { get; set; }
}
