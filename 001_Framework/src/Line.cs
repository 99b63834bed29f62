/*
 * Wraps one expedition troop's route on the world map. A Line copies the troop's ID, start and end
 * tiles, speed and remaining time. CreateLine instantiates the line prefab under the map's path
 * root, links its LineVisualizer back to the Line and registers it in the static
 * worldExpeditionLines list. RemoveLine finds a line by ID, destroys its visual and drops it from
 * that list.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
public class Line {
    public static string linePrefabPath = "default/Game/Prefabs/WorldMap/Line";

    public static List<Line> worldExpeditionLines = new List<Line>();
    public long lineID;
    public Vector2 startTile;
    public Vector2 endinTile;
    public long totalTime;
    public GameObject lineGO;
    public float speed=1f;

    public Line(WorldExpeditionTroop troop) {
        lineID = troop.troopDataBaseId;
        startTile = MapTool.Position2Coordinate(troop.startPosition);
        endinTile = MapTool.Position2Coordinate(troop.targetPosition);
        speed = troop.speed;
        // LineVisualizer derives its movement speed from totalTime and the route length, not from
        // the speed field.
        totalTime = troop.countdownInfo.last;
    }

    public void Destroy() {
        if (lineGO != null) {
            LineVisualizer visualize = lineGO.GetComponent<LineVisualizer>();
            visualize.Destroy();
            lineGO = null;
            return;
        }
    }

    public static Line CreateLine(WorldExpeditionTroop troop) {
        Line line = new Line(troop);
        line.lineGO = GameObject.Instantiate(Resources.Load(linePrefabPath) as GameObject);
        if (line.lineGO == null) {
            Debug.Log("Can not create line because line prefab is null!!!");
            return null;
        }

        // Both null checks return null before the line is added to worldExpeditionLines, so
        // callers must handle a missing line.
        if (AWorldMapLogic.instance == null || AWorldMapLogic.instance.pathRoot == null) {
            Debug.Log("Can not create line because AWorldMapLogic is not initialized!!!");
            return null;
        }
        line.lineGO.transform.SetParent(AWorldMapLogic.instance.pathRoot);
        line.lineGO.transform.localScale = Vector3.one;
        line.lineGO.transform.localPosition = Vector3.zero;
        LineVisualizer visual = line.lineGO.GetComponent<LineVisualizer>();
        visual.linkedLine = line;
        worldExpeditionLines.Add(line);
        return line;
    }

    public static void RemoveLine(long lineID) {
        // Only the first line with a matching ID is destroyed and removed.
        for (int i = 0; i < worldExpeditionLines.Count; i++) {
            if (worldExpeditionLines[i].lineID == lineID) {
                worldExpeditionLines[i].Destroy();
                worldExpeditionLines.RemoveAt(i);
                return;
            }
        }
    }
}
