/// <summary>
/// One JSON entry; AppConfig maps each ConfigKey to its ConfigValue.
/// </summary>
public class ConfigKeyAndValue
{
    public string ConfigKey;
    public string ConfigValue;
}
