/*
 * Switches a car's renderers between their original materials and heat-map materials, and colors
 * mesh vertices by per-vertex damage level. initCar must run first. It collects the car's
 * MeshRenderers and groups them by original shared material. It also tags glass, body and grid
 * parts from their names and material names, and paints every vertex white. LoadHeatMapMaterial
 * hides the editing controls through SceneManager, swaps in the heat-map materials and recolors
 * vertices from the scene manager's level tables. LoadNormalMaterial restores the grouped
 * materials and then reapplies the broken-glass materials recorded by DeformCar.
 */
using UnityEngine;
using System.Collections;

public class HeatMap : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and returned by share(), so share() gives null until some HeatMap has woken,
	/// and the most recent Awake wins.
	/// </summary>
	static HeatMap _shareInstane;
	public Material mat_HeatMap, mat_HeatMapScratch;
	GameObject currentCar;
	MeshRenderer[] carRenderers;
	public bool _applyHeatMap = false;
	/// <summary>
	/// Maps each original shared material to an ArrayList of the renderers that used it; built by
	/// initCar and read by LoadNormalMaterial and ChangeColorCar.
	/// </summary>
	Hashtable _orriginalMaterial;
	DeformCar _deformCar;
	SceneManager _sceneManager;

	public Material _carBodyMaterial, _chromeMaterial, _glassMaterial, _glassSmallMaterial, _glassBlackMaterial, _glassLightSideMaterial;

    public HeatMap()
    {
    }

	public static HeatMap share()
	{
		return _shareInstane;
	}


	public void releaseMaterial()
	{
	}

	void Awake()
	{
		_deformCar = GetComponent<DeformCar>();
		_sceneManager = GetComponent<SceneManager>();
		_shareInstane = this;
		
		mat_HeatMap = (Material)Resources.Load(@"Materials/HeatMap");
		mat_HeatMapScratch = (Material)Resources.Load(@"Materials/HeatMapScratch");
	}

	public void LoadNormalMaterial()
	{
		// The severity slider is shown again only in light-deform mode, while LoadHeatMapMaterial
		// hides it unconditionally.
		if(_sceneManager._isLightDeform)
			_sceneManager.ToogleSlider(_sceneManager._severityBut, true);
		_sceneManager._helpBut.SetActive(true);
		_sceneManager._dentBut.SetActive(true);
		_sceneManager._ScratchBut.SetActive(true);
		_sceneManager._redoBut.SetActive(true);
		_sceneManager._undoBut.SetActive(true);

		_sceneManager._resetBut.transform.FindChild("Background_HM").gameObject.SetActive(false);
		_sceneManager._resetBut.transform.FindChild("Background").gameObject.SetActive(true);

		_sceneManager._paintMode.openPainterHeatmap();
		// Depends on initCar having created the table; each renderer gets back the material it was
		// grouped under.
		foreach (DictionaryEntry de in _orriginalMaterial)
		{
			ArrayList list = (ArrayList)de.Value;
			for(int i = 0; i < list.Count;i++)
			{
				MeshRenderer item = (MeshRenderer)list[i];
				if(item.sharedMaterial.name.Contains("chrome_"))
				{
				}
				else if(item.sharedMaterials.Length > 1)
				{
					// Every slot receives the group's key, which is the material the renderer
					// reported as its first shared material in initCar.
					Material[] materials = item.sharedMaterials;
					for(int j=0;j<item.sharedMaterials.Length;j++)
					{
						materials[j] = (Material)de.Key;
					}
					item.sharedMaterials = materials;
				}
				else
				{
					item.sharedMaterial = (Material)de.Key;
				}
				// Light-glass children hidden by LoadHeatMapMaterial are shown again here.
				if(item.tag == "LightGlass")
				{
					for (int x  = 0; x < item.gameObject.transform.childCount;x++)
					{
						item.gameObject.transform.GetChild(x).gameObject.SetActive(true);
					}
				}
			}
		}
		//reset glass broken
		if (_deformCar._glassBrokenList != null && _deformCar._glassBrokenList.Count > 0) {
			// Runs after the restore so that glass DeformCar recorded as broken keeps its broken
			// material instead of the original one.
			for(int i =0; i < _deformCar._glassBrokenList.Count;i++)
			{
				GameObject obj = (GameObject)_deformCar._glassBrokenList[i];
				if(obj.tag == "Glass" || obj.tag == "GlassBlack" || obj.tag == "GlassLightSide")
				{
					obj.GetComponent<MeshRenderer>().sharedMaterial = _deformCar._glassBroken;
				}
				else if(obj.tag == "LightGlass")
				{
					obj.GetComponent<MeshRenderer>().sharedMaterial = _deformCar._lightGlassBroken;
					for (int j  = 0; j < obj.transform.childCount;j++)
					{
						obj.transform.GetChild(j).gameObject.SetActive(false);
					}
				}
			}
		}

	}
	public void LoadHeatMapMaterial()
	{
		_sceneManager.ToogleSlider(_sceneManager._severityBut, false);
		_sceneManager._helpBut.SetActive(false);
		_sceneManager._dentBut.SetActive(false);
		_sceneManager._ScratchBut.SetActive(false);
		_sceneManager._redoBut.SetActive(false);
		_sceneManager._undoBut.SetActive(false);

		_sceneManager._paintMode.closePainterHeatmap();

		_sceneManager._resetBut.transform.FindChild("Background_HM").gameObject.SetActive(true);
		_sceneManager._resetBut.transform.FindChild("Background").gameObject.SetActive(false);

		foreach (MeshRenderer item in carRenderers) {

			// The shared materials are read, so no material instances are made only to be replaced.
			if(item.sharedMaterials.Length > 1)
			{
				Material[] materials = item.sharedMaterials;
				for(int i=0;i<item.sharedMaterials.Length;i++)
				{
					materials[i] = mat_HeatMap;
				}
				item.sharedMaterials = materials;
			}
			else
			{
				// Single-material body parts get the scratch variant; every other part gets the
				// plain heat-map material.
				if(item.tag == "Body")
					item.sharedMaterial = mat_HeatMapScratch;
				else
					item.sharedMaterial = mat_HeatMap;
			}
			if(item.tag == "LightGlass")
			{
				for (int i  = 0; i < item.gameObject.transform.childCount;i++)
				{
					item.gameObject.transform.GetChild(i).gameObject.SetActive(false);
				}
			}
			// MeshFilter.mesh gives this renderer its own mesh instance, so the vertex colors
			// written below stay off the shared mesh asset.
			Mesh mesh =  item.GetComponent<MeshFilter>().mesh;
			string name = item.gameObject.name;

			// Level tables are keyed by GameObject name; a Hashtable lookup of a missing name
			// yields null, and such parts stay white.
			if(_sceneManager._hashLevel[name] != null)
			{
				updateHeatMap(mesh, (Hashtable)_sceneManager._hashLevel[name]);
			}
			
		}
	}

	void Start () 
	{

	}

	public void  initCar(GameObject currentCar)
	{
		carRenderers = currentCar.GetComponentsInChildren<MeshRenderer>();
		_orriginalMaterial = new Hashtable();
		foreach (MeshRenderer item in carRenderers) {
			if(item.sharedMaterial == null)
			{
				Debug.LogError("Error" + item.name);
				continue;
			}
			// The existing list is extended in place and then stored again under the same material
			// key.
			if(_orriginalMaterial.ContainsKey(item.sharedMaterial))
			{
				ArrayList list = (ArrayList)_orriginalMaterial[item.sharedMaterial];
				list.Add(item);
				_orriginalMaterial.Remove(item.sharedMaterial);
				_orriginalMaterial.Add(item.sharedMaterial,list);
			}
			else
			{
				ArrayList list = new ArrayList();
				list.Add(item);
				_orriginalMaterial.Add(item.sharedMaterial,list);

			}
			// Add tag for glass
				string name = item.gameObject.name;
				// The last underscore-separated segment decides the part's role; for example
				// "door_left_DaS" gives "DaS".
				string[] splitParts = name.Split('_');
				string lastPart = splitParts[splitParts.Length - 1];
				if(string.Compare(lastPart,"DTaSI", System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					// "windowglass_black" also contains "windowglass", so the black test must come
					// before the plain window-glass test.
					if(item.sharedMaterial.name.Contains("lightglass"))
					{
						item.gameObject.tag = "LightGlass";
						item.gameObject.layer = 1;
						_glassSmallMaterial = item.sharedMaterial;
					}
					else if(item.sharedMaterial.name.Contains("windowglass_black") || item.sharedMaterial.name.Contains("windowglassblack"))
					{
						//window glass black
						item.gameObject.tag = "GlassBlack";
						_glassBlackMaterial = item.sharedMaterial;
					}
					else if(item.sharedMaterial.name.Contains("windowglass"))
					{
						//window glass
						item.gameObject.tag = "Glass";
						_glassMaterial = item.sharedMaterial;
					}
					else if(item.sharedMaterial.name.Contains("chrome"))
					{
						item.gameObject.tag = "GlassLightSide";
						_glassLightSideMaterial = item.sharedMaterial;
					}
				}
				// In "DaS" parts both paint and chrome materials are tagged Body, whereas chrome
				// in "DTaSI" parts becomes GlassLightSide.
				if(string.Compare(lastPart,"DaS", System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					if(item.sharedMaterial.name.Contains("paint_"))
					{
						item.gameObject.tag = "Body";
						_carBodyMaterial = item.sharedMaterial;
					}
					if(item.sharedMaterial.name.Contains("chrome_"))
					{
						item.gameObject.tag = "Body";
						_chromeMaterial = item.sharedMaterial;
					}
				}
				else if(string.Compare(lastPart,"D", System.StringComparison.OrdinalIgnoreCase) == 0)
					item.gameObject.tag = "Grid";
				// White matches level 0 in updateHeatMap, so every part starts the heat map
				// unmarked.
				Mesh mesh = item.GetComponent<MeshFilter>().mesh;
				Color32[] colors = new Color32[mesh.vertexCount];
				for (int i = 0; i <mesh.vertexCount; i++) {
					colors[i] = Color.white;
				}
				item.GetComponent<MeshFilter>().mesh.colors32 = colors;
		}
		Resources.UnloadUnusedAssets();
	}


	/// <summary>
	/// Setting _Color on the shared original materials recolors every renderer that uses them, not
	/// a single part.
	/// </summary>
	public void ChangeColorCar(Color k)
	{
		foreach (DictionaryEntry item in _orriginalMaterial)
		{
			Material mat = (Material)item.Key;
			mat.SetColor("_Color",k);
		}
	}
	// Update is called once per frame
	void Update () 
	{
	}
	/// <summary>
	/// Each hash entry maps a vertex index to a level. Level 0 gives opaque white, 1 green, 2
	/// yellow and 3 red, with levels 1 to 3 at zero alpha, and any other value leaves the vertex as
	/// it was. For example, the entry {17: 2} sets vertex 17 to (255,255,0,0). Indices must lie
	/// below the mesh's vertex count.
	/// </summary>
	public void updateHeatMap(Mesh mesh, Hashtable hash)
	{
		Color32[] colors = mesh.colors32;
		foreach (DictionaryEntry de in hash)
		{
			int val = (int)de.Value;
			int index = (int)de.Key;
			if(val == 0)
				colors[index] = new Color32(255,255,255, 255);
			else if(val == 1)
				colors[index] = new Color32(0,255,0, 0);
			else if(val == 2)
				colors[index] = new Color32(255,255,0, 0);
			else if(val == 3)
				colors[index] = new Color32(255,0,0, 0);
		}
		// The edited array is assigned back because colors32 returns a copy.
		mesh.colors32 = colors;
	}
}
