/*
 * Builds a damage report for every second-level child of the scene's car and writes it as JSON to
 * statistic.txt, returning the file path, or null when there is no car. For each part, the
 * vertex-level table shared through SceneManager is tallied into LOW, MED and HIGH counts and
 * turned into percentages of the mesh's vertex count. Body parts also get a scratch share from
 * ScratchPercent, which rasterises each triangle's UV footprint and counts zero-alpha texels. The
 * current paint colour from PaintMode is added as 0–255 channels. Start must have run first, since
 * it sets share and the SceneManager reference that ScratchPercent reads.
 */
using UnityEngine;
using System.Collections;

public class StatisticDamage : MonoBehaviour {
	
	public Hashtable lightDamage;
	public Hashtable lightDamageGlass;
	public Hashtable heavyDamage;
	public Hashtable scratchDamage;
	public string totalScratch;

	DeformCar _deformCar;
	SceneManager _sceneManager;
	
	public Texture2D carTexture;
	public Texture2D carScarTexture;
	float carTextureW;
	float carTextureH;
	public static StatisticDamage share;
	// Use this for initialization
	void Start () {
		_deformCar = GetComponent<DeformCar>();
		_sceneManager = GetComponent<SceneManager>();
		share = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Adds one to dent[type] only when the entry's level equals level; calling it for 1, 2 and 3
	/// puts each entry in at most one bucket.
	/// </summary>
	void increaseDent(Hashtable dent, DictionaryEntry q, int level, string type){
		int value = (int)q.Value;
		if(value == level){
			if(dent.ContainsKey(type)){
				int tmp = (int)dent[type];
				tmp +=1;
				dent.Remove(type);
				dent.Add(type,tmp);
			}
			else{
				dent.Add(type,1);
			}
		}
	}
	
	/// <summary>
	/// Gives the count as a percentage of allvertex: for example, 30 of 1200 vertices gives 2.5. A
	/// missing key gives 0.
	/// </summary>
	public float calculatePercent(Hashtable dent, string a, int allvertex){
		if(dent[a]!= null){
			float tmp = (int)dent[a];
			float tmpPercent = (tmp * 100)/allvertex;
			return tmpPercent;
		}else{
			return 0;
		}
	}
	
	public string calculateStatistic(){
		Hashtable returnValue = new Hashtable();
		ArrayList component = new ArrayList();
		
		GameObject car = SceneManager.share._car;
		if(car == null){
			Debug.LogError("There is no car in the scene");
			return null;
		}
			
		// Only grandchildren of the car are reported; the direct children just group them and
		// supply ParentName.
		foreach(Transform _levelOne in car.transform){
			foreach(Transform _levelSecond in _levelOne){
				Hashtable _component = new Hashtable();
				string name = _levelSecond.gameObject.name;
				string parentName = _levelSecond.parent.gameObject.name;
				float scratchPercent = 0;
				Mesh mesh = _levelSecond.GetComponent<MeshFilter>().mesh;
				
				Hashtable tableDent = new Hashtable();
				Hashtable Dent = new Hashtable();
				
				// Body and Grid parts count all three levels, glass parts count only level 3, and
				// parts with other tags are reported with zeros. A counted tag with no level table
				// leaves the part out of the report.
				if(_levelSecond.tag == "Body" || _levelSecond.tag == "Grid"){
					scratchPercent = 0;
					Hashtable tableLevel = (Hashtable)SceneManager.share._hashLevel[_levelSecond.name];
					if(tableLevel == null){
						continue;
					}
					foreach(DictionaryEntry q in tableLevel){
						increaseDent(Dent, q, 1, "LOW");
						increaseDent(Dent, q, 2, "MED");
						increaseDent(Dent, q, 3, "HIGH");
					}
					// Only Body parts get a scratch share.
					if(_levelSecond.tag == "Body" && ScratchPercent(_levelSecond) > 0){
						scratchPercent = ScratchPercent(_levelSecond);
					}
				}else if(_levelSecond.tag == "LightGlass" || _levelSecond.tag == "Glass" || _levelSecond.tag == "GlassBlack"){
					scratchPercent = 0;
					Hashtable tableLevel = (Hashtable)SceneManager.share._hashLevel[_levelSecond.name];
					if(tableLevel == null){
						continue;
					}
					foreach(DictionaryEntry q in tableLevel){
						increaseDent(Dent, q, 3, "HIGH");
					}
				}
				
				float low = calculatePercent(Dent,"LOW",mesh.vertexCount);
				float med = calculatePercent(Dent,"MED",mesh.vertexCount);
				float high = calculatePercent(Dent,"HIGH",mesh.vertexCount);
				
				tableDent.Add("LOW",low);
				tableDent.Add("MED",med);
				tableDent.Add("HIGH",high);
				
				_component.Add("Name",name);
				_component.Add("ParentName",parentName);
				_component.Add("Scratch",scratchPercent);
				_component.Add("Dent",tableDent);
				
				component.Add(_component);
			}
		}
		
		returnValue.Add("Statistic",component);
		
		Color _tmp = PaintMode.share().transformHSBColor(PaintMode.share()._currColor, PaintMode.share()._brightness);
		Hashtable _color = new Hashtable();
		// Maps 0–1 to 0–255 by flooring c × 256, so 0.5 gives 128; exactly 1 would give 256, so it
		// is pinned to 255.
		_color.Add("R",Mathf.Floor(_tmp.r == 1 ? 255 : _tmp.r * 256));
		_color.Add("G",Mathf.Floor(_tmp.g == 1 ? 255 : _tmp.g * 256));
		_color.Add("B",Mathf.Floor(_tmp.b == 1 ? 255 : _tmp.b * 256));
		
		returnValue.Add("Color",_color);
		string jsonStr = MiniJSON.Json.Serialize(returnValue);
		string path = ExternalFunctions._getPathResult() + "statistic.txt";
		System.IO.File.WriteAllText(path,jsonStr);
		return path;
	}
	
	/// <summary>
	/// Share of sampled texels with zero alpha, taken to be scratched, over all triangles of the
	/// part; a corner texel outside its triangle is counted as well as the interior ones.
	/// </summary>
	public float ScratchPercent(Transform t){
		// Texel coordinates come from the size of SceneManager's car texture, while colours are
		// read from this component's carTexture.
		carTextureW = _sceneManager.carTexture.width;
		carTextureH = _sceneManager.carTexture.height;
		Mesh mesh = t.GetComponent<MeshFilter>().mesh;
		int[] _triangles = mesh.triangles;
		Vector2[] _uv = mesh.uv;
		ArrayList _arrayColorchange = new ArrayList();
		
		for(int i = 0; i < _triangles.Length; i += 3){
			int off = _triangles[i];
			Vector2 uv1 = _uv[off];
			off = _triangles[i + 1];
			Vector2 uv2 = _uv[off];
			off = _triangles[i + 2];
			Vector2 uv3 = _uv[off];
			
			Vector2 a = new Vector2(uv1.x * carTextureW, uv1.y * carTextureH);
			Vector2 b = new Vector2(uv2.x * carTextureW, uv2.y * carTextureH);
			Vector2 c = new Vector2(uv3.x * carTextureW, uv3.y * carTextureH);
			
			int boundary_left = (int)Mathf.Min(a.x, Mathf.Min(b.x, c.x));
			int boundary_right = (int)Mathf.Max(a.x, Mathf.Max(b.x, c.x));
			int boundary_bottom = (int)Mathf.Min(a.y, Mathf.Min(b.y, c.y));
			int boundary_top = (int)Mathf.Max(a.y, Mathf.Max(b.y, c.y));
			
			
			if(!insideTriangle(a, b, c, new Vector2((int)a.x, (int)a.y)))
				_arrayColorchange.Add(carTexture.GetPixel((int)a.x, (int)a.y));
			if(!insideTriangle(a, b, c, new Vector2((int)b.x, (int)b.y)))
				_arrayColorchange.Add(carTexture.GetPixel((int)b.x, (int)b.y));
			if(!insideTriangle(a, b, c, new Vector2((int)c.x, (int)c.y)))
				_arrayColorchange.Add(carTexture.GetPixel((int)c.x, (int)c.y));
			
			// Scans the triangle's bounding box and keeps the texels inside the triangle, edges
			// included.
			for(int j = boundary_left; j <= boundary_right; j++){
				for(int k = boundary_bottom; k <= boundary_top; k++){
					Color pixel = carTexture.GetPixel(j,k);
					if(insideTriangle(a, b, c, new Vector2(j,k))){
						_arrayColorchange.Add(pixel);
					}
				}
			}
		}
		
		int countColor = 0;
		for(int i = 0; i < _arrayColorchange.Count; i++){
			Color color = (Color)_arrayColorchange[i];
			if(color.a == 0){
				countColor +=1;
			}
		}
		
		float percent = (countColor * 100f)/_arrayColorchange.Count;
		
		return percent;
	}
	
	/// <summary>
	/// Twice the signed area of a, b and c; it is positive when they run counter-clockwise, so
	/// (0,0), (1,0), (0,1) gives 1.
	/// </summary>
	public float area2(Vector2 a, Vector2 b, Vector2 c){
		return (a.x - c.x) * (b.y - c.y) - (a.y - c.y) * (b.x - c.x);
	}
	
	public bool insideTriangle(Vector2 a, Vector2 b, Vector2 c, Vector2 p){
		// All three edge areas share one sign, whichever way the triangle is wound in UV space.
		return (area2(a,b,p) >= 0 && area2(b,c,p) >= 0 && area2(c,a,p) >= 0)
			|| (area2(a,b,p) <= 0 && area2(b,c,p) <= 0 && area2(c,a,p) <= 0);
	}
	
}
