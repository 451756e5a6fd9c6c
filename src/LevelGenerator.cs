/*
 * Builds a level at scene start. It places a start tile, moves the player onto it, and places an
 * end tile carrying the final stage. BuildRoad then fills the gap with randomly chosen ground or
 * water tiles, 8 units apart, and FillRoad decorates them with props, enemies and trampolines. The
 * tiles list keeps road order: start first, end last. The trap and enemy chances come from
 * GameManager, so each new level is harder.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelGenerator : MonoBehaviour {
    public GameObject ground;
    public GameObject water;
    public GameObject trampoline;
    public GameObject initialGround;
    public GameObject finalObj;
    public GameObject[] groundObj;
    public GameObject[] enemiesObj;
    public List<GameObject> tiles;
    public float enviromentRmd = 10;
    public float enemiesRmd = 50;
    public int width = 25;
    public int height = 6;
    public int randomAmount = 60;
    
    GameObject startPoint;
    GameObject endPoint;
    int waterSpot = 0;

    //Method start when the scene loads
    void Start () {
        tiles = new List<GameObject>();
        // The Inspector values are overwritten here, so the difficulty set by
        // GameManager.NextLevelDificult decides the water chance and the enemy chance for this
        // level.
        randomAmount = GameManager.envirotraps;
        enemiesRmd = GameManager.enemyPorcentage;

        startPoint = GameObject.Instantiate(initialGround);
        startPoint.transform.SetParent(transform);
        startPoint.transform.localScale = Vector3.one;
        startPoint.name = "Start";
        // The int range gives an x from -10 to -1.
        startPoint.transform.localPosition = new Vector3(UnityEngine.Random.Range(-10, 0), -3, 0);
        startPoint.transform.localEulerAngles = Vector3.up * -90;
		//We change the position of the player to start in the same spot than the level's start
		GameObject.FindGameObjectWithTag(Tags.Player).transform.position = startPoint.transform.position + Vector3.up * 4;
        //We add the start ground to the tiles list
        tiles.Add(startPoint);

        endPoint = GameObject.Instantiate(initialGround);
        endPoint.transform.SetParent(transform);
        endPoint.transform.localScale = Vector3.one;
        endPoint.name = "End";
        // With width 25 the end tile sits 200 units to the right. The loop in BuildRoad stops at
        // index 24, at 192, so the end tile comes directly after the last road tile.
        endPoint.transform.localPosition = new Vector3(startPoint.transform.localPosition.x + width * 8, startPoint.transform.localPosition.y, 0);
        endPoint.transform.localEulerAngles = Vector3.up * 90;
		//We set the final bags demostration in the last roof
		GameObject stage = GameObject.Instantiate(finalObj, endPoint.transform);
		stage.transform.localPosition = finalObj.transform.localPosition;
		stage.transform.localRotation = finalObj.transform.localRotation;

        BuildRoad();
    }

    //Method that builds the road to the next level
    void BuildRoad() {
        Vector3 startTile = startPoint.transform.localPosition;
        
        // Index 0 is the start tile, so road tiles take indices 1 to width - 1 and keep list order
        // and x order the same. FillRoad relies on this when it looks at the next tile.
        for (int i = 1; i < width; i++) {
            // ShouldntCreate true means this slot becomes water, and water tiles get no props or
            // enemies.
            if (ShouldntCreate()) {
                GameObject waterlvl = GameObject.Instantiate(water);
                waterlvl.transform.SetParent(transform);
                waterlvl.transform.localScale = Vector3.one;
                waterlvl.transform.localPosition = new Vector3(startTile.x + 8 * i, startTile.y, 0);
                waterlvl.transform.localEulerAngles = Vector3.up * 90;

                tiles.Add(waterlvl);

                // Half of the water tiles are hidden. FillRoad shows them again when they form a
                // two-tile gap that gets a trampoline.
                if (UnityEngine.Random.Range(0, 100) < 50) {
                    waterlvl.GetComponent<MeshRenderer>().enabled = false;
                }
            }
            else {
                GameObject gro = GameObject.Instantiate(ground);
                gro.transform.SetParent(transform);
                gro.transform.localScale = Vector3.one;
                gro.transform.localEulerAngles = Vector3.up * 90;
                gro.transform.localPosition = new Vector3(startTile.x + 8 * i, startTile.y, 0);
                gro.name = "Ground";
                waterSpot = 0;
                tiles.Add(gro);
            }
        }
        //We add the final ground to the tiles list
        tiles.Add(endPoint);
        //We fill the road
        FillRoad();
    }

    //Method to place the objects and enemies in the tiles
    void FillRoad() {
        int i = 0;
        // Index 0, the start tile, is skipped so no prop or enemy is spawned where the player
        // appears. Each ground tile rolls its prop chance and its enemy chance on its own, so it
        // can get both, one or neither.
        foreach (GameObject tile in tiles) {
            //We find every ground tile
            if (tile.layer == LayerMask.NameToLayer(Layers.Ground) && i != 0) {
                //We place the enviromental objects
                if (Random.Range(0, 100) < enviromentRmd) {
                    // Each prefab's own local position, rotation and scale are copied, so its
                    // placement relative to the tile is set in the prefab itself.
                    int groundelement = Random.Range(0, groundObj.Length);
                    GameObject ground = GameObject.Instantiate(groundObj[groundelement]);
                    ground.transform.parent = tile.transform;
                    ground.transform.localPosition = groundObj[groundelement].transform.localPosition;
                    ground.transform.localRotation = groundObj[groundelement].transform.localRotation;
                    ground.transform.localScale = groundObj[groundelement].transform.localScale;
                }
                
                //We place the enemies
                if (Random.Range(0, 100) < enemiesRmd) {
                    int enem = Random.Range(0, enemiesObj.Length);
                    GameObject ene = GameObject.Instantiate(enemiesObj[enem]);
                    ene.transform.parent = tile.transform;
                    ene.transform.localPosition = enemiesObj[enem].transform.localPosition;
                    ene.transform.localRotation = enemiesObj[enem].transform.localRotation;
                    ene.transform.localScale = enemiesObj[enem].transform.localScale;
                }
            }
            //We set the trampolines
            else if(tile.layer == LayerMask.NameToLayer(Layers.Water) && tiles[i + 1].layer == LayerMask.NameToLayer(Layers.Water)) {
                // Only a water tile followed by another water tile gets a trampoline, and both
                // tiles are made visible. A single water tile stays a plain gap.
                GameObject tram = GameObject.Instantiate(trampoline);
                tram.transform.parent = tile.transform;
                tram.transform.localPosition = new Vector3(0, 3.6f, 4f);
                tram.transform.localScale = new Vector3(1, 0.1f, 1);

                tile.GetComponent<MeshRenderer>().enabled = true;
                tiles[i + 1].GetComponent<MeshRenderer>().enabled = true;
            }

            i++;
        }
    }

    //Method that checks if it is or not possible placed an environmental element.
    bool ShouldntCreate() {
        // A roll of 0 to 99 at or below randomAmount means water. With 10 that is 11 of 100
        // outcomes, about 11%. At 99 or more every road tile becomes water.
        int rndm = UnityEngine.Random.Range(0, 100);
        
        if(rndm > randomAmount) {
            return false;
        }
        
        return true;
    }

    void CreateBlocksUp(Vector3 cubePos, int index) {
        int amountsToBuild = UnityEngine.Random.Range(1, height + 1);

        for (int i = 0; i < amountsToBuild; i++) {

            if (i == 2 && !tiles[index - 1].name.Contains("HighGround2") && !tiles[index-2].name.Contains("HighGround2")) {
                return;
            }

            GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            cube.transform.SetParent(transform);
            cube.transform.localScale = Vector3.one;
            cube.name = "UpperGround";
            cube.transform.localPosition = new Vector3(cubePos.x, (cubePos.y + (i+1)), cubePos.z);
            Renderer rend = cube.GetComponent<Renderer>();
            rend.material.color = Color.yellow;
        }

        if(amountsToBuild == 2) {
            tiles[index].name = "HighGround2";
        }

        if(tiles.Count > 2 && !tiles[index-1].name.Contains("Impulse") && !tiles[index - 1].name.Contains("HighGround")
            && tiles.Count > 3 && !tiles[index - 2].name.Contains("Impulse") && !tiles[index - 2].name.Contains("HighGround")
            && tiles.Count > 4 && !tiles[index - 3].name.Contains("Impulse") && !tiles[index - 3].name.Contains("HighGround")
            && amountsToBuild >= 2) {

            GameObject footCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            footCube.transform.SetParent(transform);
            footCube.transform.localScale = new Vector3(1, 0.2f, 1);
            footCube.transform.localPosition = new Vector3(cubePos.x - 1.8f, (cubePos.y + 1.4f), cubePos.z);
            Renderer rend = footCube.GetComponent<Renderer>();
            rend.material.color = Color.green;

            if (amountsToBuild >= 3) {
                GameObject footCube2 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                footCube2.transform.SetParent(transform);
                footCube2.transform.localScale = new Vector3(1, 0.2f, 1);
                footCube2.transform.localPosition = new Vector3(cubePos.x - 2.8f, (cubePos.y + 2.4f), cubePos.z);
                Renderer rend2 = footCube2.GetComponent<Renderer>();
                rend2.material.color = Color.green;
            }
        }
    }
}
