/*
 * Maps tech keys to integers and moves them as an Int32 count followed by key and value pairs.
 */
using System.Collections.Generic;
using NetLibrary.src;
using NetLibrary;
namespace TransportStructLib
{
    public class TransTechDic
    {
        public Dictionary<string, int> techMapper = new Dictionary<string, int>();

        public void DeSerialize(ProtocolStream reader)
        {
            techMapper.Clear();
           int  num = reader.ReadInt32();
            for (int col = 0; col < num; col++)
            {
                string str = reader.ReadString16();
                int i = reader.ReadInt32();
                // A repeated key overwrites instead of throwing. The pairs (a,1) and (a,3) leave a
                // single entry a=3, so writing it back sends a count of 1, not 2.
                if (techMapper.ContainsKey(str))
                    techMapper[str] = i;
                else
                    techMapper.Add(str, i);
            }
        }
        public void Serialize(ProtocolStream writer)
        {
            writer.WriteInt32(techMapper.Count);
            foreach (KeyValuePair<string, int> kvp in techMapper)
            {
                writer.WriteString16(kvp.Key);
                writer.WriteInt32(kvp.Value);
            }
        }
    }
}
