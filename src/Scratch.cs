/*
 * Paints scratches into a car texture from screen input and keeps an undo trail of the texels it
 * changes. With A equal to Vector3.zero, drawScratch stamps once at B and marks the hit triangle's
 * vertices at level 3 in SceneManager's per-object table; otherwise it ray-casts samples along the
 * stroke from A to B. Either way, record snapshots texels before drawPoint paints them through
 * blendColor, and the snapshots whose texel really changed are paired with the new colour and
 * batched into UndoSystem.
 */
using UnityEngine;
using System.Collections;
using System;

public class Scratch : MonoBehaviour {
	public int radius = 5;
	public Texture2D _textureScratch;
	public Texture2D _textureCar;
	public Texture2D _textureMask;
	public int _lineSmooth;
	/// <summary>
	/// Old-colour snapshots of changed texels, kept in step with newChanges (entry n in each is the
	/// same texel); both grow across calls until maxChange is passed.
	/// </summary>
	public ArrayList realChanges = new ArrayList();
	public ArrayList newChanges = new ArrayList();
	private ArrayList changes;
	private int maxChange = 30000;
	private Vector2 _pixelUV;
	private Vector2 _pixelUVcoord;
	
	void Awake(){	
		// Samples per world unit of stroke length; Awake runs after the Inspector values are
		// loaded, so this replaces any value set there.
		_lineSmooth = 50;
		changes = new ArrayList();
	}
	// Use this for initialization
	void Start () {
		try{
			_textureMask = (Texture2D)Resources.Load("FBX&Material/Car-Image/CurrentScratch",typeof(Texture2D));
		}
		catch (Exception e) {
			Debug.Log("exception : "+e);
		}
	}
	
	public void drawScratch(Texture2D source, Texture2D des, Texture2D mask, Vector3 A, Vector3 B){
		changes = new ArrayList();
		if(A == Vector3.zero){
			RaycastHit hit;
			if(Physics.Raycast(camera.ScreenPointToRay(B), out hit)){
				Transform _coordinate = hit.collider.transform;
				MeshCollider meshCollider = hit.collider as MeshCollider;	
				
				Mesh mesh = meshCollider.sharedMesh;
				Vector3[] vertices = mesh.vertices;
				int[] triangles = mesh.triangles;
				Vector3 p0 = vertices[triangles[hit.triangleIndex * 3 + 0]];
				Vector3 p1 = vertices[triangles[hit.triangleIndex * 3 + 1]];
				Vector3 p2 = vertices[triangles[hit.triangleIndex * 3 + 2]];
				
				p0 = _coordinate.TransformPoint(p0);
				p1 = _coordinate.TransformPoint(p1);
				p2 = _coordinate.TransformPoint(p2);
				
				string nameObject = hit.collider.gameObject.name;
				Hashtable database = new Hashtable();
				Hashtable databaseCheckTriangleScratch = new Hashtable();
				Hashtable tableLevel = (Hashtable)SceneManager.share._hashLevel[nameObject];
				Debug.Log("==="+tableLevel.Count);
				// For each hit vertex, its level before this tap (0 when absent) goes into
				// databaseCheckTriangleScratch and the new level 3 goes into database; both are
				// stored with each snapshot as its old and new vertex tables.
				for(int i = 0; i < 3; i++){
					if(tableLevel.ContainsKey(triangles[hit.triangleIndex * 3 + i])){
					int chageLevel = (int)tableLevel[triangles[hit.triangleIndex * 3 + i]];
					databaseCheckTriangleScratch.Add(triangles[hit.triangleIndex * 3 + i],chageLevel);
					}else{
						databaseCheckTriangleScratch.Add(triangles[hit.triangleIndex * 3 + i],0);
					}
					database.Add(triangles[hit.triangleIndex * 3 + i],3);
				}
				
				foreach(DictionaryEntry q in database){
					if(tableLevel.ContainsKey(q.Key)){
						tableLevel.Remove(q.Key);
						tableLevel.Add(q.Key, 3);
					}else{
						tableLevel.Add(q.Key, q.Value);
					}	
				}
				
				HeatMap.share().updateHeatMap(mesh,database);
				
				_pixelUVcoord = hit.textureCoord;
				// Recording must happen before drawPoint, because record reads the pixels as they
				// were before painting. The circle reaches the corners of the square stamp.
				changes.AddRange(record(des, (int)(source.width/2 * Mathf.Sqrt(2)) + 1, _pixelUVcoord, hit.collider.gameObject,databaseCheckTriangleScratch,database));
				drawPoint(_pixelUVcoord, source, des, null, source.width/2);
			}	
		}else{
			RaycastHit hit;
			if(!Physics.Raycast(camera.ScreenPointToRay(A), out hit)){
				return;
			}
			Vector3 hitBefore;
			hitBefore = hit.point;
			
			if(!Physics.Raycast(camera.ScreenPointToRay(B), out hit)){
				return;
			}
			Vector3 hitAfter = hit.point;
			
			// For example, hits 0.1 units apart with _lineSmooth 50 give 5 samples at t = 0, 0.2,
			// 0.4, 0.6 and 0.8, so B's own point is not sampled; coincident hits give none.
			float hitDistance = Vector3.Distance(hitBefore, hitAfter);
			hitDistance *= _lineSmooth;
			Vector3 origin = camera.transform.position;
			// Each sample re-casts from the camera toward the interpolated point so it lands on
			// the surface there. All samples are recorded before any is painted, so overlapping
			// stamps still record the colours from before the stroke.
			for(int i = 0; i < hitDistance; i++){
				Vector3 hitPosition = Vector3.Lerp (hitBefore, hitAfter, i * 1.0f / hitDistance);
				Ray ray = new Ray(origin,(hitPosition - origin).normalized);
				
				if (!Physics.Raycast (ray, out hit)){
					continue;
				}
				changes.AddRange(record(des, mask!=null?mask.width/2:(int)(radius * Mathf.Sqrt(2)) + 1, hit.textureCoord, hit.collider.gameObject, null, null));
			}
			
			for(int i = 0; i < hitDistance; i++){
				Vector3 hitPosition = Vector3.Lerp (hitBefore, hitAfter, i * 1.0f / hitDistance);
				Ray ray = new Ray(origin,(hitPosition - origin).normalized);
				
				if (!Physics.Raycast (ray, out hit)){
					continue;
				}
				drawPoint(hit.textureCoord, source, des, mask, mask!=null?mask.width/2:radius);
			}
		}	
		// Keeps only snapshots whose texel now differs from the stored colour and pairs each with
		// its current colour; only tap snapshots carry vertex tables.
		foreach (ColorChange change in changes) {
			Texture2D texture = change.TextureApplied;
			Vector2 position = change.Position;
			Color color = texture.GetPixel((int)position.x, (int)position.y);
			if (color != change.ColorApplied) {
				realChanges.Add (change);
				if (change.OldVertexColor != null) {
					newChanges.Add (new ColorChange (position, color, texture, change.ObjectApplied, change.OldVertexColor, change.NewVertexColor));
				} else {
					newChanges.Add (new ColorChange (position, color, texture, change.ObjectApplied));
				}
			}
		}

		// Below the threshold the lists keep growing; above it they go to UndoSystem as one batch
		// and restart empty.
		if (realChanges.Count > maxChange) {
			UndoSystem.recordColorChanges (realChanges, newChanges);
			realChanges = new ArrayList ();
			newChanges = new ArrayList ();
		}
	}
	
	
	/// <summary>
	/// Stamps a square of side 2 × radius + 1 around uv: for example, uv (0.5, 0.25) on a 1024 ×
	/// 1024 texture with radius 8 covers x 504–520 and y 248–264. i and j are stamp offsets and
	/// still advance past texels clipped at the edge, which keeps mask and stamp aligned.
	/// </summary>
	public void drawPoint(Vector2 uv, Texture2D source, Texture2D destination, Texture2D mask, int radius){
		int col = (int)(uv.x * destination.width);
		int row = (int)(uv.y * destination.height);
		int beginX = col - radius;
		int endX = col + radius;
		int beginY = row - radius;
		int endY = row + radius;
		for(int x = beginX, i = 0; x <= endX; x++, i++){
			if(x < 0 || x >= destination.width)
				continue;
			for(int y = beginY, j = 0; y <= endY; y++, j++){
				if(y < 0 || y >= destination.height)
					continue;	
				
				if(mask!=null && Vector2.Distance(new Vector2(col,row),new Vector2(x,y)) > radius)
					continue;
				
				Color color = source.GetPixel (x, y);
				// Masked: the source is read at the destination texel, weighted by the mask at the
				// stamp offset, and kept inside a circle. Unmasked: the source is the stamp
				// itself, read at the offset over the whole square, with a mask alpha of 1 so only
				// its own alpha weighs.
				if (mask != null){
					Color colorDes = destination.GetPixel(x, y);
					Color colorMask = mask.GetPixel (i, j);
					color = blendColor (color, colorDes, colorMask);
				} else {
					Color color2 = source.GetPixel (i, j);
					Color colorDes =destination.GetPixel (x, y);
					Color colorMask = new Color32 (100,100,100,255);
					color = blendColor (color2, colorDes, colorMask);
				}
				destination.SetPixel(x,y, color);
			}
		}
		destination.Apply();
	}
	
	/// <summary>
	/// Per channel, out = src × sa × ma + (1 − sa × ma) × dst; for example, src 1, sa 1, ma 0.5 and
	/// dst 0.2 give 0.6. Alpha is always 0, which is the value ScratchPercent in StatisticDamage
	/// counts as scratched.
	/// </summary>
	protected Color blendColor(Color colorSource, Color colorDes, Color colorMask){
		Color color = new Color(0.0f,0.0f,0.0f,0.0f);
        color.r = (colorSource.r * colorSource.a * colorMask.a) + (1.0f - colorSource.a * colorMask.a) * colorDes.r; 
        color.b = (colorSource.b * colorSource.a * colorMask.a) + (1.0f - colorSource.a * colorMask.a) * colorDes.b;
		color.g = (colorSource.g * colorSource.a * colorMask.a) + (1.0f - colorSource.a * colorMask.a) * colorDes.g;
		color.a = 0.0f;
		return color;
	}
	
	/// <summary>
	/// Snapshots each texel within radius of uv, a disc clipped to the texture; radius 3 gives 29
	/// entries away from the edges.
	/// </summary>
	public ArrayList record(Texture2D tex, int radius, Vector2 uv, GameObject objectApplied, Hashtable oldVertexColor, Hashtable newVertexColor ){
		ArrayList changes = new ArrayList();
		int col = (int)(uv.x * tex.width);
		int row = (int)(uv.y * tex.height);
		int beginX = col - radius;
		int endX = col + radius;
		int beginY = row - radius;
		int endY = row + radius;
		for(int x = beginX, i = 0; x <= endX; x++, i++){
			if(x < 0 || x >= tex.width)
				continue;
			for(int y = beginY, j = 0; y <= endY; y++, j++){
				if(y < 0 || y >= tex.height)
					continue;
				
				if(Vector2.Distance(new Vector2(col,row),new Vector2(x,y)) > radius)
					continue;
				
				if(oldVertexColor == null)
					changes.Add(new ColorChange(new Vector2(x,y), tex.GetPixel(x,y), tex, objectApplied));
				else
					changes.Add(new ColorChange(new Vector2(x,y), tex.GetPixel(x,y), tex, objectApplied, oldVertexColor, newVertexColor));
			}
		}
		return changes;
	}
}
