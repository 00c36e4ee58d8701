// The riding world as the scene files and prefabs would give it: the Game level's camera (with
// Game, its effects and the sight) and GameScene, and the prefabs that the ride loads with
// Resources.Load (rider motos, NPC moto, items, ground tile, coin effect).
using System.Collections.Generic;
using UnityEngine;

public static class WorldBuilder {

    // Where the camera starts (z 0: the run-in moves it on from z 0); the rider rides
    // RIDER_POS.z - CAMERA_POS.z ahead of it. Game disposes items up to |CAMERA_POS.z| / 2 ahead of
    // the camera, i.e. once they are behind it; GameScene lays them from 40 ahead of it.
    public static readonly Vector3 CAMERA_POS = new Vector3(0, 4, 0);
    public static readonly Vector3 RIDER_POS = new Vector3(0, 0, 10);
    // Game crashes the rider beyond this |x|.
    const float ROAD_HALF_WIDTH = 5.5f;

    const string SOLID = "iPhone/SolidTexture";
    const string ALPHA = "iPhone/AlphaBlend";
    const string ALPHA_COLOR = "iPhone/AlphaBlend_Color";

    /// <summary>
    /// Registers every prefab of the ride.
    /// </summary>
    public static void RegisterPrefabs() {
        // Built as a scene would be: nothing wakes up; the registered trees are assets.
        Engine.Build(() => {
            for (int n = 0; n < Global.MAIN_MOTO_NUM; n++) {
                Engine.RegisterPrefab("Car/Moto" + n, BuildRider(n));
            }
            Engine.RegisterPrefab(NpcCar.PREFAB, BuildNpcMoto());
            for (int i = 0; i < Global.ITEM_NAME.Length; i++) {
                Engine.RegisterPrefab("Item/" + Global.ITEM_NAME[i], BuildItem(i));
            }
            Engine.RegisterPrefab(GameScene.GROUND_PREFAB, BuildGround());
            Engine.RegisterPrefab("Effects/E_COIN", BuildCoinEffect());
        });
    }

    /// <summary>
    /// The Game level's world: "Main Camera" (Game, MotionBlurEx; SpeedLine, Rain, Sight,
    /// SkyBoxUp, SkyBoxDown), the bombs of Game.bombList and "GameScene".
    /// </summary>
    public static Game BuildGameWorld() {
        Camera camera = Build.Add<Camera>("Main Camera", null, CAMERA_POS);
        GameObject cam = camera.gameObject;
        cam.tag = "MainCamera";
        Game game = cam.AddComponent<Game>();
        cam.AddComponent<MotionBlurEx>();
        Transform t = cam.transform;

        // Shown while nitro burns (Game.ShowSpeedLine).
        Build.Add<ParticleEmitter>("SpeedLine", t, new Vector3(0, 0, 5)).gameObject.SetActiveRecursively(false);
        Build.Add<ParticleEmitter>("Rain", t, new Vector3(0, 10, 20)).emit = false;
        // Shown while aiming (Sight.Show).
        Build.Add<Sight>("Sight", t).gameObject.SetActiveRecursively(false);
        Mesh(Build.Node("SkyBoxUp", t, new Vector3(0, 40, 200)), ALPHA_COLOR, Global.SKYBOX_COLOR[0]);
        Mesh(Build.Node("SkyBoxDown", t, new Vector3(0, -20, 200)), ALPHA_COLOR, Global.SKYBOX_COLOR[0]);

        // The hit effects thrown at the aimed moto, lent out and given back by Game.
        game.bombList = new List<GameObject>();
        for (int i = 0; i < 3; i++) {
            ParticleEmitter bomb = Build.Add<ParticleEmitter>("Bomb" + i, null, new Vector3(0, -100, 0));
            bomb.emit = false;
            game.bombList.Add(bomb.gameObject);
        }

        Build.Add<GameScene>("GameScene");
        return game;
    }

    /// <summary>
    /// "Car/Moto<n>": CapsuleCollider, Rigidbody, Animation (the MOTO_ANIMATIONS_* clips); children
    /// Boat (body), water, gas1, gas2, and PropsJunction (tag) holding Knife, Bottle, Stick.
    /// </summary>
    static GameObject BuildRider(int n) {
        GameObject moto = Build.Node("Moto" + n, null, RIDER_POS);
        CapsuleCollider capsule = moto.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 1, 0);
        capsule.radius = 0.5f;
        capsule.height = 2f;
        capsule.direction = 2;
        Rigidbody body = moto.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.mass = 1;
        // A knock from an obstacle (impulse 20) takes the rider about 4 units back.
        body.drag = 5;
        Animation animation = moto.AddComponent<Animation>();
        animation.AddClip(Global.MOTO_ANIMATIONS_DEATH, 1f);
        animation.AddClip(Global.MOTO_ANIMATIONS_ATTACKING, 0.5f);
        animation.AddClip(Global.MOTO_ANIMATIONS_READYTOATTACKING, 0.5f);
        animation.AddClip(Global.MOTO_ANIMATIONS_RIDE_ON, 0.8f);
        animation.AddClip(Global.MOTO_ANIMATIONS_READY_TO_GO, 0.8f);
        animation.AddClip(Global.MOTO_ANIMATIONS_RUNNING, 1f, true);

        Transform t = moto.transform;
        Mesh(Build.Node("Boat", t), SOLID, new Color(0.8f, 0.1f + 0.3f * n, 0.1f, 1));
        Mesh(Build.Node("water", t, new Vector3(0, 0, -1.5f)), ALPHA, Color.white);
        Mesh(Build.Node("gas1", t, new Vector3(-0.3f, 0.5f, -1.2f)), ALPHA, Color.white);
        Mesh(Build.Node("gas2", t, new Vector3(0.3f, 0.5f, -1.2f)), ALPHA, Color.white);
        GameObject junction = Build.Node("PropsJunction", t, new Vector3(0.5f, 1.5f, 0));
        junction.tag = "PropsJunction";
        foreach (string prop in new[] { "Knife", "Bottle", "Stick" }) {
            Mesh(Build.Node(prop, junction.transform), SOLID, Color.white);
        }
        return moto;
    }

    /// <summary>
    /// "Car/NpcMoto": NpcCar, BoxCollider, MeshRenderer; child SightGreen (the aimed mark, hidden).
    /// </summary>
    static GameObject BuildNpcMoto() {
        GameObject moto = Build.Node("NpcMoto");
        moto.AddComponent<NpcCar>();
        BoxCollider box = moto.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(1, 2, 2);
        Mesh(moto, SOLID, new Color(0.2f, 0.3f, 0.8f, 1));
        GameObject mark = Build.Node("SightGreen", moto.transform, new Vector3(0, 0.05f, 0));
        Mesh(mark, ALPHA, Color.green);
        mark.SetActiveRecursively(false);
        return moto;
    }

    /// <summary>
    /// "Item/<name>": Item of that type, BoxCollider (obstacles and cliffs fill a lane), MeshRenderer.
    /// </summary>
    static GameObject BuildItem(int type) {
        GameObject go = Build.Node(Global.ITEM_NAME[type]);
        go.AddComponent<Item>().Type = type;
        BoxCollider box = go.AddComponent<BoxCollider>();
        Color color = Color.white;
        switch (type) {
            case Item.OBSTACLE:
                box.center = new Vector3(0, 1, 0);
                box.size = new Vector3(2.5f, 2, 1);
                color = new Color(0.5f, 0.4f, 0.3f, 1);
                break;
            case Item.OBSTACLE_CLIFF:
                box.center = new Vector3(0, 0.5f, 0);
                box.size = new Vector3(2.5f, 1, 3);
                color = Color.black;
                break;
            default:
                box.center = new Vector3(0, 1, 0);
                box.size = new Vector3(1.5f, 1.5f, 1);
                if (type == Item.COIN) {
                    color = new Color(1, 0.85f, 0, 1);
                }
                break;
        }
        Mesh(go, SOLID, color);
        return go;
    }

    /// <summary>
    /// GameScene.GROUND_PREFAB: one road tile, MeshRenderer and AnimationUV.
    /// </summary>
    static GameObject BuildGround() {
        GameObject ground = Build.Node("Ground");
        ground.transform.localScale = new Vector3(2 * ROAD_HALF_WIDTH, 1, GameScene.GROUND_LENGTH);
        Mesh(ground, SOLID, new Color(0.3f, 0.3f, 0.35f, 1));
        ground.AddComponent<AnimationUV>();
        return ground;
    }

    /// <summary>
    /// "Effects/E_COIN": the small "+coin" object.
    /// </summary>
    static GameObject BuildCoinEffect() {
        GameObject coin = Build.Node("E_COIN");
        coin.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Mesh(coin, ALPHA, new Color(1, 0.85f, 0, 1));
        return coin;
    }

    static MeshRenderer Mesh(GameObject go, string shader, Color color) {
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        Material material = new Material(Shader.Find(shader));
        material.color = color;
        renderer.sharedMaterial = material;
        return renderer;
    }
}
