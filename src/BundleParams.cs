/// <summary>
/// One entry of the server's bundle list: the bundle name, its version (and the full version with
/// the major bundle version above it), file size, CRC, whether it exists and must be updated, and
/// the download URL. A struct: BundlesStorage copies it out and writes it back to change a field.
/// </summary>
public struct BundleParams
{
    public string name;
    public int version;
    public int fullVersion;
    public int filesize;
    public uint crc;
    public bool isExist;
    public bool forceUpdate;
    public string fileName;
}
