/// <summary>
/// Four values, numbered by default from Hat = 0 to Beak = 3.
/// </summary>
public enum VanityEnum
{
    Hat,
    Face,
    BackGear,
    Beak
}
