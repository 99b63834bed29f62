/*
 * Data-table row for a server buff: buff id, start time string, duration and value.
 */
using Framework;
using LitJson;

public class Serverbuff : DataBase
{
    public string id;
    public int buffid;
    public string starttime;
    public int lasttime;
    public double buffvalue;
}
