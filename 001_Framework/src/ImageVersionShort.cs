/*
 * Holds an image's ID and full name, set through the constructor or read from a network stream.
 */
using UnityEngine;

using Framework;
public class ImageVersionShort : NetProtocol   
{
    public string imageID;
    public string imageFullName;
    public ImageVersionShort()
    {

    }

    public ImageVersionShort(string imageID, string imageFullName)
    {
        this.imageID = imageID;
        this.imageFullName = imageFullName;
    }

    public override void ReadFromNet(NetStream reader)
    {
        // Read order must match the stream: ID first, then full name.
        imageID = reader.ReadString16();
        imageFullName = reader.ReadString16();
    }
}
