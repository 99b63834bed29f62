/*
 * Describes one building in a city: identity and level fields, a list of timers and a dictionary
 * of named components. DeSerialize reads the scalar fields, then a counted list of timers, then a
 * counted set of name-tagged components, choosing each component class by comparing its tag with
 * fixed strings. Serialize writes the same structure back. Both collections are cleared before
 * reading, so an instance can be refilled from a new message.
 */
using System;
using System.Collections.Generic;
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransBuildingInfo
    {
        public int cityId;
        public long dataBaseId;
        public long uId;
        public string buildingID;
        public int level;
        public string slotId;
        public int serverState;
        /// <summary>
        /// Filled in arrival order on each DeSerialize, and written back in list order.
        /// </summary>
        public List<TransBuildingTimer> timerArray = new List<TransBuildingTimer>();
        /// <summary>
        /// Keyed by the tag read from the stream, for example "production" maps to a
        /// TransProduction.
        /// </summary>
        public Dictionary<string, TransIBuildingComponent> componentDic = new Dictionary<string, TransIBuildingComponent>();
        public void DeSerialize(ProtocolStream reader)
        {
            this.cityId = reader.ReadInt32();
            this.dataBaseId = reader.ReadInt64();
            this.uId = reader.ReadInt64();
            this.buildingID = reader.ReadString16();
            // level arrives as a single byte, so only 0 to 255 round-trip, and Serialize narrows
            // it back to a byte.
            this.level = reader.ReadByte();
            this.slotId = reader.ReadString16();
            this.serverState = (int)(reader.ReadByte());
            // Clearing first means a second DeSerialize on the same object replaces the timers
            // rather than appending to them.
            this.timerArray.Clear();
            // The count prefix drives the loop; a value of 0 or less skips it and leaves the list
            // empty.
            int num = reader.ReadInt32();
            for (int i = 0; i < num; i++)
            {
                TransBuildingTimer transBuildingTimer = new TransBuildingTimer();
                transBuildingTimer.DeSerialize(reader);
                this.timerArray.Add(transBuildingTimer);
            }
            // Cleared for the same reason, and because Dictionary.Add would throw on a tag left
            // over from an earlier read.
            this.componentDic.Clear();
            num = reader.ReadInt32();
            for (int i = 0; i < num; i++)
            {
                // The tag selects the class, and the component body follows it directly, consumed
                // by that class's DeSerialize. Ten tags are recognised in this chain.
                string text = reader.ReadString16();
                if (text == "armytrain")
                {
                    TransArmyTrain transArmyTrain = new TransArmyTrain();
                    transArmyTrain.DeSerialize(reader);
                    // Add throws ArgumentException if the same tag appears twice in one message,
                    // so a building holds at most one component per tag.
                    this.componentDic.Add(text, transArmyTrain);
                }
                else
                {
                    if (text == "production")
                    {
                        TransProduction transProduction = new TransProduction();
                        transProduction.DeSerialize(reader);
                        this.componentDic.Add(text, transProduction);
                    }
                    else
                    {
                        if (text == "research")
                        {
                            TransResearch transResearch = new TransResearch();
                            transResearch.DeSerialize(reader);
                            this.componentDic.Add(text, transResearch);
                        }
                        else
                        {
                            if (text == "defense")
                            {
                                TransDefense transDefense = new TransDefense();
                                transDefense.DeSerialize(reader);
                                this.componentDic.Add(text, transDefense);
                            }
                            else
                            {
                                // TransCure, TransGem and TransForging follow the same pattern as
                                // the others: construct, read the body, store under the tag.
                                if (text == "cure")
                                {
                                    TransCure transCure = new TransCure();
                                    transCure.DeSerialize(reader);
                                    this.componentDic.Add(text, transCure);
                                }
                                else
                                {
                                    if (text == "gem")
                                    {
                                        TransGem transGem = new TransGem();
                                        transGem.DeSerialize(reader);
                                        this.componentDic.Add(text, transGem);
                                    }
                                    else
                                    {
                                        if (text == "forging")
                                        {
                                            TransForging transForging = new TransForging();
                                            transForging.DeSerialize(reader);
                                            this.componentDic.Add(text, transForging);
                                        }
                                        else
                                        {
                                            if (text == "wall")
                                            {
                                                TransWall transWall = new TransWall();
                                                transWall.DeSerialize(reader);
                                                this.componentDic.Add(text, transWall);
                                            }
                                            else
                                            {
                                                if (text == "deal")
                                                {
                                                    TransDeal transDeal = new TransDeal();
                                                    transDeal.DeSerialize(reader);
                                                    this.componentDic.Add(text, transDeal);
                                                }
                                                else
                                                {
                                                    if (text == "electrical")
                                                    {
                                                        TransElectrical transElectrical = new TransElectrical();
                                                        transElectrical.DeSerialize(reader);
                                                        this.componentDic.Add(text, transElectrical);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors DeSerialize field for field, writing each collection's count before its items so
        /// the reader knows how many to consume.
        /// </summary>
        public void Serialize(ProtocolStream writer)
        {
            writer.WriteInt32(this.cityId);
            writer.WriteInt64(this.dataBaseId);
            writer.WriteInt64(this.uId);
            writer.WriteString16(this.buildingID);
            // Only the low 8 bits are kept, so for example a level of 300 would be written as 44.
            writer.WriteByte((byte)this.level);
            writer.WriteString16(this.slotId);
            writer.WriteByte((byte)this.serverState);
            writer.WriteInt32(this.timerArray.Count);
            int i=0;
            while (i < this.timerArray.Count)
            {
                TransBuildingTimer transBuildingTimer = this.timerArray[i];
                transBuildingTimer.Serialize(writer);
                i++;
            }
            // The dictionary key, not GetName, is written as the tag, so a key must be one of the
            // tags DeSerialize recognises for the component to be rebuilt on reading.
            writer.WriteInt32(this.componentDic.Count);
            foreach (KeyValuePair<string, TransIBuildingComponent> current in this.componentDic)
            {
                string key = current.Key;
                TransIBuildingComponent value = current.Value;
                writer.WriteString16(key);
                // Each body is written straight after its tag, matching the tag-then-body order
                // DeSerialize expects.
                value.Serialize(writer);
            }
        }
    }
}
