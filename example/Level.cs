// The example's stand-in for Unity's scene files: builds a level in code, as a scene would hold it.
// Art is a blank placeholder: plain materials, empty textures, effects with nothing to show.
using System.Collections.Generic;
using UnityEngine;

public class Level
{
    /// <summary>
    /// Cells per side. The heightmap has Size + 1 corners per side and the alphamap Size texels per
    /// side.
    /// </summary>
    public const int Size = 12;
    public const int TerrainLayer = 8;
    public const int BlockerLayer = 9;

    public Board Board;
    public GameManager Manager;
    public TerrainData TerrainData;
    /// <summary>
    /// Index 0 is the grass texture and index 1 the dirt, going by the alphamap loop. Both also
    /// back the tile pool's materials.
    /// </summary>
    public Texture[] Textures = { new Texture(), new Texture() };
    public List<PlayerPiece> Players = new List<PlayerPiece>();
    public List<EnemyPiece> Zombies = new List<EnemyPiece>();
    /// <summary>
    /// Only weapons and food added through Item go here, and Start passes them on to the
    /// GameManager.
    /// </summary>
    public List<MonoBehaviour> Items = new List<MonoBehaviour>();

    // heights[z, x]: the ground's height at each corner of the Size x Size cells
    public Level(float[,] heights)
    {
        GameObject terrain = new GameObject("Terrain") { layer = TerrainLayer };
        // A heightmapResolution of Size + 1 = 13 matches the 13 x 13 heights array. size.y of 4 is
        // the world height that a stored height of 1 stands for.
        TerrainData = new TerrainData { heightmapResolution = Size + 1, size = new Vector3(Size, 4f, Size), alphamapResolution = Size };
        for (int z = 0; z <= Size; ++z)
        {
            for (int x = 0; x <= Size; ++x)
            {
                // SetHeights takes heights as fractions of size.y, so the world heights are
                // divided by 4 in the caller's own array. For example, a peak of 4 becomes 1.
                heights[z, x] /= TerrainData.size.y;
            }
        }
        TerrainData.SetHeights(0, 0, heights);
        TerrainData.splatPrototypes = new[] { new SplatPrototype { texture = Textures[0] }, new SplatPrototype { texture = Textures[1] } };

        // Grass in the west half, dirt in the east
        float[,,] alphamaps = new float[Size, Size, 2];
        for (int z = 0; z < Size; ++z)
        {
            for (int x = 0; x < Size; ++x)
            {
                // Each cell gets weight 1 in a single layer. With Size 12, columns 0 to 5 take
                // layer 0 and columns 6 to 11 take layer 1.
                alphamaps[z, x, x < Size / 2 ? 0 : 1] = 1f;
            }
        }
        TerrainData.SetAlphamaps(0, 0, alphamaps);
        terrain.AddComponent<Terrain>().terrainData = TerrainData;
        terrain.AddComponent<TerrainCollider>().terrainData = TerrainData;

        GameObject environment = new GameObject("Environment");
        TileTexturePool pool = environment.AddComponent<TileTexturePool>();
        pool.Materials = new[] { new Material { mainTexture = Textures[0] }, new Material { mainTexture = Textures[1] } };

        // World limits on Unity's Ignore Raycast layer, so clicks go through them
        GameObject limits = new GameObject("WorldLimits") { layer = 2 };
        BoxCollider limitsBox = limits.AddComponent<BoxCollider>();
        // A centre of Size/2 with width Size makes the box span 0 to 12 on x and z, the same as
        // the cells. Its height of 20 spans -10 to 10.
        limitsBox.center = new Vector3(Size / 2f, 0f, Size / 2f);
        limitsBox.size = new Vector3(Size, 20f, Size);

        Board = environment.AddComponent<Board>();
        Board.WorldLimits = limitsBox;
        Board.MaxHeight = 50f;
        // The template tile is taken off the host's component list, so it gets no Awake or Update
        // itself.
        Board.tilePrefab = TilePrefab();
        Board.TileParent = new GameObject("Tiles").transform;
        // Layer masks are bit flags: layer 8 gives 256 and layer 9 gives 512.
        Board.TerrainMask = 1 << TerrainLayer;
        Board.BlockerMask = 1 << BlockerLayer;
        Board.BaseTerrain = terrain.GetComponent<Terrain>();
        Board.texturePool = pool;
        environment.AddComponent<Environment>();

        BattleManager battle = environment.AddComponent<BattleManager>();
        battle.MissEffect = Prefab("MissEffect");

        GameObject ui = new GameObject("UI");
        ui.AddComponent<HighlightManager>();
        ui.AddComponent<UIManager>();

        GameObject midPoint = new GameObject("PlayersMidPoint");
        FollowCamera rig = new GameObject("CameraRig").AddComponent<FollowCamera>();
        // The rig follows an empty object that GameManager.Update keeps at the midpoint of the
        // living players.
        rig.Target = midPoint;
        rig.FocusCamera = new GameObject("Camera").AddComponent<Camera>();
        rig.FocusCamera.transform.position = new Vector3(0f, 9f, -7f);
        rig.FocusCamera.transform.parent = rig.transform;

        Manager = new GameObject("GameManager").AddComponent<GameManager>();
        Manager.FollowCamera = rig;
        Manager.PlayersMidPoint = midPoint.transform;
        // The menu sits on the GameManager's own object, and EndGamePhase turns it on.
        Manager.EndGameMenu = Manager.gameObject.AddComponent<EndGameMenu>();
        Manager.EndGameMenu.TitleStyle = new GUIStyle();
    }

    // Level 0: a steep hill in the north-east with a rock before it, two players, a weapon near each
    // (zombies notice only the one who shoots), food and three zombies
    public static Level Build0()
    {
        float[,] heights = new float[Size + 1, Size + 1];
        for (int z = 0; z <= Size; ++z)
        {
            for (int x = 0; x <= Size; ++x)
            {
                // This makes a cone centred on corner (10, 10): height is 4 − 2 × distance,
                // floored at 0. It is 4 at the corner, 2 one unit away and 0 from two units out.
                heights[z, x] = Mathf.Max(0f, 4f - 2f * new Vector2(x - 10, z - 10).magnitude);
            }
        }

        Level level = new Level(heights);
        level.AddRock(7, 7);
        level.AddPlayer("Alice", 2, 2);
        level.AddPlayer("Bob", 3, 1);
        level.AddWeapon(2, 4);
        level.AddWeapon(4, 0);
        level.AddFood(5, 2, 5f);
        level.AddZombie(6, 5);
        level.AddZombie(3, 9);
        level.AddZombie(9, 3);
        // Start must come after every Add call, because it copies the lists into arrays.
        level.Start();
        return level;
    }

    public static Vector3 Cell(int x, int y)
    {
        // The y argument becomes world z. For example, (2, 4) gives the cell centre (2.5, 0, 4.5)
        // at ground level.
        return new Vector3(x + 0.5f, 0f, y + 0.5f);
    }

    public void AddRock(int x, int y)
    {
        GameObject rock = new GameObject("Rock") { layer = BlockerLayer };
        rock.transform.position = Cell(x, y);
        // The rock's box is centred at y 0, so it spans -1.5 to 1.5 on the blocker layer.
        rock.AddComponent<BoxCollider>().size = new Vector3(0.8f, 3f, 0.8f);
    }

    public PlayerPiece AddPlayer(string name, int x, int y)
    {
        PlayerPiece player = Piece<PlayerPiece>(name, x, y);
        player.Name = name;
        player.Health = 10;
        player.HighlightColor = Color.green;
        player.DetectColor = Color.white;
        player.WeaponAttachPoint = new GameObject(name + "Hand").transform;
        player.WeaponAttachPoint.parent = player.transform;
        // PlayerTurn's Awake finds the PlayerPiece already added by Piece, which meets its
        // RequireComponent.
        player.gameObject.AddComponent<PlayerTurn>();
        Players.Add(player);
        return player;
    }

    public EnemyPiece AddZombie(int x, int y)
    {
        // Names count up from the number of zombies already added: Zombie1, Zombie2, Zombie3.
        EnemyPiece zombie = Piece<EnemyPiece>("Zombie" + (Zombies.Count + 1), x, y);
        zombie.Speed = 2f;
        zombie.Health = 5;
        zombie.HighlightColor = Color.red;
        // Each zombie's turn uses this bite. Its effect prefab is an asset kept out of the scene.
        zombie.gameObject.AddComponent<ZombieTurn>().WeaponAttack = new WeaponAttack("Bite", 2, 1.5f, 0f, 75f, 1, AmmoType.None, 0, Prefab("BloodEffect"));
        zombie.gameObject.AddComponent<AttentionEffect>().Effect = zombie.gameObject.AddComponent<ParticleSystem>();
        Zombies.Add(zombie);
        return zombie;
    }

    public Weapon AddWeapon(int x, int y)
    {
        Weapon weapon = Item<Weapon>("Shotgun", x, y);
        weapon.ID = "Shotgun";
        weapon.Ammo = 6;
        weapon.Attacks = new[] { new WeaponAttack("Shoot", 3, 5f, 1f, 80f, 2, AmmoType.Bullet, 1, Prefab("ShotEffect")) };
        weapon.IdleEffect = weapon.gameObject.AddComponent<ParticleSystem>();
        return weapon;
    }

    public FoodItem AddFood(int x, int y, float value)
    {
        FoodItem food = Item<FoodItem>("Food", x, y);
        food.Value = value;
        return food;
    }

    // Hands the scene's pieces to the GameManager and lays the board, as a designer does before play
    public void Start()
    {
        // The arrays are snapshots, so pieces added after Start are not handed to the manager.
        Manager.Players = Players.ToArray();
        Manager.Enemies = Zombies.ToArray();
        Manager.Items = Items.ToArray();
        Board.LayTiles();
    }

    private T Piece<T>(string name, int x, int y) where T : CharacterPiece
    {
        GameObject piece = new GameObject(name);
        piece.transform.position = Cell(x, y);
        T character = piece.AddComponent<T>();
        // Every character, player or zombie, gets its own Animation component.
        character.Animation = piece.AddComponent<Animation>();
        return character;
    }

    private T Item<T>(string name, int x, int y) where T : MonoBehaviour
    {
        GameObject item = new GameObject(name);
        item.transform.position = Cell(x, y);
        T component = item.AddComponent<T>();
        // Only items are listed here. Players and zombies go into their own lists in AddPlayer and
        // AddZombie.
        Items.Add(component);
        return component;
    }

    private static GameObject TilePrefab()
    {
        GameObject tile = new GameObject("Tile");
        // A flat 1 x 0.1 x 1 box lets PlayerTurn's raycast hit the tile and read its Tile
        // component.
        tile.AddComponent<BoxCollider>().size = new Vector3(1f, 0.1f, 1f);
        Tile script = tile.AddComponent<Tile>();
        script.RendererBody = Child(tile, "Body");
        script.HighlightBody = Child(tile, "Highlight");
        return Host.Asset(tile);
    }

    private static Renderer Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        // The child's Renderer is returned so the Tile can keep it as its body or highlight.
        return child.AddComponent<Renderer>();
    }

    private static GameObject Prefab(string name)
    {
        // An empty object made into an asset, standing as the effect prefab.
        return Host.Asset(new GameObject(name));
    }
}
