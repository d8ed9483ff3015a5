/// <summary>
/// Holds two public strings, both null after construction because the constructor sets nothing.
/// </summary>
public class VersionInfo {
    public string version;
    public string vCount;

    public VersionInfo(){

    }
}
