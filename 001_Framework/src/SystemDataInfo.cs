/*
 * Data-table row holding an id, a version string and an export-time string.
 */
using Framework;
using LitJson;

public class SystemDataInfo : DataBase
{
    public string id;
    public string version;
    public string exporTime;
}
