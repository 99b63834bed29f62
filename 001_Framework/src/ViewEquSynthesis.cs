/*
 * Shows the material picked for synthesis, with its name and owned count, and sends the synthesis
 * request with its id and synthesisCount. Both statics are set from outside this class.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The material synthesis dialog: joins count of the picked material (ViewStorageBox's selectedMaterial) into the next level's material.
/// Its button runs the "Synthesis" expression.
/// </summary>
public class ViewEquSynthesis : UIViewDataBind
{
    //request id: synthesize materials
    public const int EQUIP_SYNTHESIS = 37;

    public static GameItem selectedMaterial = null;
    public static int synthesisCount = 1;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "material_name":
                // Looks up the Item row by the GameItem's id; with no pick or no matching row, the
                // name stays empty.
                Item item = selectedMaterial == null ? null : ADataAtlasManager.GetDataWithTypeById<Item>(selectedMaterial.id);
                dataBind.Text.text = item == null ? "" : ZaldeVexTools.GetStringContentFormat(item.itemName);
                break;
            case "material_num":
                // This is the owned count of the picked material, not synthesisCount; it shows "0"
                // when nothing is picked.
                dataBind.Text.text = selectedMaterial == null ? "0" : selectedMaterial.count.ToString();
                break;
        }
        yield break;
    }

    public static void SendSynthesisMessage()
    {
        if (selectedMaterial == null)
        {
            return;
        }
        // Copied into locals so the writer delegate uses this call's values rather than whatever
        // the statics hold when it runs.
        string materialId = selectedMaterial.id;
        int count = synthesisCount;
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            // Wire order is request id, material id, then count; unlike the make and refit
            // requests, no city id is sent.
            writer.WriteInt32(EQUIP_SYNTHESIS);
            writer.WriteString16(materialId);
            writer.WriteInt32(count);
        }, delegate ()
        {
            ADebug.Log("SendSynthesisMessage message has been send");
        });
    }
}
