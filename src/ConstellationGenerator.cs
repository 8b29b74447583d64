using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads a constellation level from its file in Resources and makes its stars and bombs. A level
/// file has the sections "stars N" (x y), "edges N" (star star), "bombs N" (x y) and "tutorial N"
/// (starIndex x y radius message), each header followed by its N lines.
/// </summary>
public class ConstellationGenerator : MonoBehaviour {
    public class TutorialMove {
        public string messageBefore;
        // -1 means the first bomb.
        public int starIndex;
        public Vector2 moveToCenter;
        public float moveToRadius;
    }

    public class LevelInfo {
        public List<Vector2> stars = new List<Vector2>();
        public List<int[]> edges = new List<int[]>();
        public List<Vector2> bombs = new List<Vector2>();
        public List<TutorialMove> tutorial = new List<TutorialMove>();

        public bool IsTutorial {
            get { return tutorial.Count > 0; }
        }
    }

    public Star starPrefab;
    public Bomb bombPrefab;

    public LevelInfo GetLevel(int index) {
        var file = Resources.Load<TextAsset>(levelFileName + index);
        var reader = new StringReader(file.text);
        var level = new LevelInfo();
        foreach (var line in ReadSection(reader, 2))
            level.stars.Add(new Vector2(ParseFloat(line[0]), ParseFloat(line[1])));
        foreach (var line in ReadSection(reader, 2))
            level.edges.Add(new[] { int.Parse(line[0]), int.Parse(line[1]) });
        foreach (var line in ReadSection(reader, 2))
            level.bombs.Add(new Vector2(ParseFloat(line[0]), ParseFloat(line[1])));
        foreach (var line in ReadSection(reader, 5)) {
            level.tutorial.Add(new TutorialMove {
                starIndex = int.Parse(line[0]),
                moveToCenter = new Vector2(ParseFloat(line[1]), ParseFloat(line[2])),
                moveToRadius = ParseFloat(line[3]),
                messageBefore = line[4]
            });
        }
        return level;
    }

    private static List<string[]> ReadSection(TextReader reader, int fields) {
        int count = int.Parse(reader.ReadLine().Split(' ')[1]);
        var lines = new List<string[]>();
        for (int i = 0; i < count; ++i)
            lines.Add(reader.ReadLine().Split(new[] { ' ' }, fields));
        return lines;
    }

    private static float ParseFloat(string text) {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    public List<Star> GenerateStars(LevelInfo levelInfo) {
        var manager = GetComponent<ConstellationManager>();
        var stars = new List<Star>();
        foreach (Vector2 position in levelInfo.stars) {
            Star star = Instantiate(starPrefab, transform.position + (Vector3)position, Quaternion.identity, transform);
            // The manager orders each edge's stars by name, so every name must be unique.
            star.name = "Star" + stars.Count;
            star.manager = manager;
            star.neighbors = new List<Star>();
            stars.Add(star);
        }
        foreach (int[] edge in levelInfo.edges) {
            stars[edge[0]].neighbors.Add(stars[edge[1]]);
            stars[edge[1]].neighbors.Add(stars[edge[0]]);
        }
        foreach (Vector2 position in levelInfo.bombs) {
            Bomb bomb = Instantiate(bombPrefab, transform.position + (Vector3)position, Quaternion.identity, transform);
            bomb.name = "Bomb" + manager.bombs.Count;
            manager.AddBomb(bomb);
        }
        return stars;
    }

    static string levelFileName = "LevelConstellation/level";
}
