/*
 * Base for the building components stored in TransBuildingInfo: each supplies its tag name and its
 * own field-level write and read.
 */
using NetLibrary.src;
namespace TransportStructLib
{
    public abstract class TransIBuildingComponent
    {
        public abstract string GetName();
        public abstract void Serialize(ProtocolStream reader);
        public abstract void DeSerialize(ProtocolStream writer);
    }
}
