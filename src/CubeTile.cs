/*
 * Builds a procedural box tile for a grid and handles its highlighting, transparency and sliding
 * between grid cells. CreateTile stores the index, builds the mesh with an atlas UV on the top
 * face only, and places the tile at its grid cell. SetMaterial must run before SetAlpha or Over,
 * because it gives the tile its own material copy and records the original shader and color.
 * SetDestIndexAndPosition starts a slide that Update plays back. While Select(true) is in effect,
 * the slide pauses and the tile is half transparent.
 */
using UnityEngine;

public class CubeTile : MonoBehaviour
{
	public static int m_tileLayer = 256;
	
	private Shader m_kOriShader;
	
	public  static string g_strPropertyColor		= "_Color";
	
	public  static string g_strPropertyAmbColor		= "_AmbColor";
	
	private int		m_iIndex;	// 실제 위치한 타일의 인덱스
	private int		m_iDestIndex;	// 타겟 타일의 인덱스
	
	private float	m_fTum;
	
	private bool	m_bSelect;
	
	/// <summary>
	/// Slide state: the target local position, the progress from 0 to 1, and the progress added per
	/// second.
	/// </summary>
	private bool	m_bDestPos	= false;
	private float	m_fDestPosTick	= 0.0f;
	private Vector3 m_vDestPos	= Vector3.zero;
	private float	m_fDestPosSpeed	= 0.6f;
	
	//큐브 생성을 위한 변수 선언//
	
	private Mesh cubeMesh;
	
	private MeshRenderer	m_meshRenderer;
	private BoxCollider		m_boxCollider;
	
	private Color			m_kOriColor		= Color.white;
	private static string	s_strHideShaderPath	= "Mobile/HalfDiffuse Alpha2";
	
	private float cubeLength = 1.0f;
	private float cubeWidth = 0.5f;
	private float cubeHeight = 1.0f;
	
	public static Color g_kRedTeamColor = new Color( 0.7843f , 0.1764f , 0.1176f );
	public static Color g_kBlueTeamColor = new Color( 0.2156f , 0.3725f , 0.7843f );
	public static Color g_kNeutralTeamColor = new Color( 0f , 0.625f , 0f );
	
	public int GetTileIndex()
	{
		return m_iIndex;
	}
	
	public int GetTileDestIndex() 
	{
		return m_iDestIndex;
	}
	
	void Awake()
	{
		// The renderer is added here and the mesh filter later in MakeCube, so the prefab needs
		// neither component.
		m_meshRenderer = gameObject.AddComponent<MeshRenderer>();
		m_meshRenderer.receiveShadows = false;
		m_meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		
		gameObject.layer = 8;
	}
	
	void Update()
	{
		if( m_bDestPos && !m_bSelect )
		{
			// At a speed of 0.6, progress reaches 1 after about 1.67 seconds. Slerp starts from
			// the current position each frame, so the tile eases toward the target and lands
			// exactly on it when progress is 1.
			m_fDestPosTick += Time.deltaTime * m_fDestPosSpeed;
			if( m_fDestPosTick > 1 )
				m_fDestPosTick = 1;
			
			transform.localPosition = Vector3.Slerp( transform.localPosition , m_vDestPos , m_fDestPosTick );
			
			if( m_fDestPosTick >= 1 )
				m_bDestPos = false;
		}
	}
	
	public void		CreateTile( int iIndex , Transform parent = null , float fTum = 0.0f , bool bCreateCollider = true )
	{
		// The index is stored before MakeCube because GetUVsMap reads it. CubeTileManager.Instance
		// must already exist.
		m_iDestIndex = m_iIndex = iIndex;
		
		m_fTum = fTum;
		
		MakeCube();
		
		// Grid example: with 4 columns and 4 rows and fTum 0.1, index 6 gives x = 2 and z = 1. The
		// local position is then (2.2, 0, 1.1), because each cell is spaced at 1 + fTum units.
		int x = m_iIndex % CubeTileManager.Instance.GetTileXCount();
		int z = m_iIndex / CubeTileManager.Instance.GetTileYCount();
		
		if( parent != null )
		{
			transform.parent = parent;
			transform.localScale = Vector3.one;
			
			transform.localRotation = Quaternion.identity;
		}
		
		gameObject.transform.localPosition = new Vector3( x * ( cubeLength * ( 1 + fTum ) ) , 0 ,  z * ( cubeHeight * ( 1 + fTum ) ) );
		
		transform.name = m_iIndex.ToString();
		
		if( bCreateCollider )
			m_boxCollider = gameObject.AddComponent<BoxCollider>();
	}
	
	public void		ChangeShader( string shaderName )
	{
		Shader shader = Shader.Find( shaderName );
		
		if ( shader == null )
			return;

		m_meshRenderer.sharedMaterial.shader = shader;
	}
	
	/// <summary>
	/// Below full alpha, the hide shader replaces the original one; at 1 or more, the original
	/// shader is restored. The _Alpha value is set in both cases.
	/// </summary>
	public void		SetAlpha( float fAlpha )
	{
		if( fAlpha < 1.0f )
		{
			if ( m_meshRenderer.sharedMaterial.shader == m_kOriShader )
			{
				ChangeShader( s_strHideShaderPath );
			}
		}
		else
		{
			if ( m_meshRenderer.sharedMaterial.shader != m_kOriShader )
			{
				m_meshRenderer.sharedMaterial.shader = m_kOriShader;
			}
		}
		
		m_meshRenderer.sharedMaterial.SetFloat( "_Alpha" , fAlpha );
	}
	
	public void		SetMaterial( Material mat )
	{
		// Assigning a new material makes it this tile's own instance. Later edits through
		// sharedMaterial then change only this tile.
		m_meshRenderer.material = new Material( mat );
		
		m_kOriShader = m_meshRenderer.sharedMaterial.shader;
		m_kOriColor = m_meshRenderer.sharedMaterial.GetColor( g_strPropertyColor );
	}
	
	public void		SetDestIndexAndPosition( int iDestTileIndex )
	{
		// Only the target changes; m_iIndex keeps the tile's original cell, and the UVs stay those
		// of that original cell.
		m_iDestIndex = iDestTileIndex;
		
		int x = iDestTileIndex % CubeTileManager.Instance.GetTileXCount();
		int z = iDestTileIndex / CubeTileManager.Instance.GetTileYCount();
		
		m_vDestPos = new Vector3( x * ( cubeLength * ( 1 + m_fTum ) ) , 0 ,  z * ( cubeHeight * ( 1 + m_fTum ) ) );
		
		m_fDestPosTick = 0;
		
		m_bDestPos = true;
	}
	
	//큐브 정점 세팅을 위한 GetVertices 함수 정의//
	
	private Vector3[] GetVertices()
	{
		Vector3 p0 = new Vector3( -cubeLength * .5f , -cubeWidth * .5f , cubeHeight * .5f );
		Vector3 p1 = new Vector3( cubeLength * .5f , -cubeWidth * .5f , cubeHeight * .5f );
		Vector3 p2 = new Vector3( cubeLength * .5f , -cubeWidth * .5f , -cubeHeight * .5f );
		Vector3 p3 = new Vector3( -cubeLength * .5f , -cubeWidth * .5f , -cubeHeight * .5f );
		
		
		Vector3 p4 = new Vector3( -cubeLength * .5f , cubeWidth * .5f , cubeHeight * .5f );
		Vector3 p5 = new Vector3( cubeLength * .5f , cubeWidth * .5f , cubeHeight * .5f );
		Vector3 p6 = new Vector3( cubeLength * .5f , cubeWidth * .5f , -cubeHeight * .5f );
		Vector3 p7 = new Vector3( -cubeLength * .5f , cubeWidth * .5f , -cubeHeight * .5f );
		
		// Twenty-four vertices, four per face, so each face can carry its own normals and UVs.
		// Vertices 20 to 23 are p7, p6, p5 and p4, the top face at +cubeWidth/2 on the Y axis.
		Vector3[] vertices = new Vector3[] {
			p0, p1, p2, p3, p7, p4,
			p0, p3, p4, p5, p1, p0,
			p6, p7, p3, p2, p5, p6,
			p2, p1, p7, p6, p5, p4
		};
		
		return vertices;
	}
	
	//큐브 노멀 세팅을 위한 GetNormals 함수 정의//
	
	private Vector3[] GetNormals()
	{
		Vector3 up = Vector3.up;
		Vector3 down = Vector3.down;
		Vector3 front = Vector3.forward;
		Vector3 back = Vector3.back;
		Vector3 left = Vector3.left;
		Vector3 right = Vector3.right;
		
		Vector3[] normals = new Vector3[]{
			down, down, down, down, left, left,
			left, left, front, front , front , front,
			back, back, back, back, right, right,
			right, right, up, up, up, up
		};
		
		return normals;
	}
	
	//큐브 UVMap 세팅을 위한 GetUVsMap 함수 정의//
	
	private Vector2[] GetUVsMap()
	{
		int x = m_iIndex % CubeTileManager.Instance.GetTileXCount();
		int z = m_iIndex / CubeTileManager.Instance.GetTileYCount();
		
		// The top face shows this tile's cell of a texture atlas. For example, x = 2 with a tile
		// width of 0.25 gives u from 0.5 to 0.75.
		float fTileLeft		= x * CubeTileManager.ms_fTileWidth;
		float fTileBottom	= z * CubeTileManager.ms_fTileHeight;
		
		float fTileRight	= fTileLeft + CubeTileManager.ms_fTileWidth;
		float fTileUp		= fTileBottom + CubeTileManager.ms_fTileHeight;
		
		Vector2 kRightUpUv		= new Vector2( fTileRight , fTileUp );
		Vector2 kLeftUpUv		= new Vector2( fTileLeft , fTileUp );
		Vector2 kRightDownUv	= new Vector2( fTileRight , fTileBottom );
		Vector2 kLeftDownUv		= new Vector2( fTileLeft , fTileBottom );
		
		
		Vector2 zero = new Vector2 (0.0f, 0.0f);
		
		// Every face except the top maps to UV (0,0).
		Vector2[] uvMap = new Vector2[]{
			zero, zero, zero, zero,
			zero, zero, zero, zero,
			zero, zero, zero, zero,
			zero, zero, zero, zero,
			zero, zero, zero, zero,
			
			kLeftDownUv , kRightDownUv , kRightUpUv , kLeftUpUv ,
		};
		
		return uvMap;
	}
	
	private int[] GetTriangles()
	{
		int[] triangles = new int[]{
			3, 1, 0, 3, 2, 1,
			7, 5, 4, 7, 6, 5,
			11, 9, 8, 11, 10, 9,
			15, 13, 12, 15, 14, 13,
			19, 17, 16, 19, 18, 17,
			23, 21, 20, 23, 22, 21,
		};
		return triangles;
	}
	
	//큐브 Mesh를 오브젝트에 넣기 위한 GetCubeMesh 함수 정의//
	
	private Mesh GetCubeMesh()
	{
		if( GetComponent<MeshFilter>() == null )
		{
			// Reading .mesh on a new filter gives the filter its own mesh; Clear empties it before
			// new data is assigned.
			Mesh mesh = gameObject.AddComponent<MeshFilter>().mesh;
			mesh.Clear();
			return mesh;
		}
		
		return GetComponent<MeshFilter>().mesh;
	}
	
	private Color[] GetColor()
	{
		Color color = Color.blue;
		return new Color[]{
			color, 
			color, 
			color, 
			color,
			color, 
			color, 
			color, 
			color,
			color, 
			color, 
			color, 
			color,
			color, 
			color, 
			color, 
			color,
			color, 
			color, 
			color, 
			color,
			color, 
			color, 
			color, 
			color,
		};
	}
	
	//큐브 Mesh를 세팅하기 위한 MakeCube() 함수 정의//
	
	private void MakeCube()
	{
		cubeMesh = GetCubeMesh();	//큐브 Mesh 받아오기
		cubeMesh.vertices = GetVertices();	//큐브 정점 좌표 지정
		cubeMesh.normals = GetNormals();	//큐브 노멀벡터 지정
		cubeMesh.uv = GetUVsMap();	//큐브 UV 지정
		cubeMesh.triangles = GetTriangles();	//큐브 정점들간 관계(인덱싱) 지정
		cubeMesh.RecalculateBounds();
		// Recalculating replaces the normals set above with ones computed from the triangles.
		cubeMesh.RecalculateNormals();
	}

	public void Over( bool bOver )
	{
		if(bOver)
		{
			// Hovering tints the tile with the neutral team color; the color saved by SetMaterial
			// restores it.
			m_meshRenderer.sharedMaterial.SetColor( g_strPropertyColor , g_kNeutralTeamColor );
		}
		else
		{
			m_meshRenderer.sharedMaterial.SetColor( g_strPropertyColor , m_kOriColor );
		}
	}
	
	public void	Select(bool bSelect)
	{
		// A selected tile is half transparent, and Update does not move it until it is deselected.
		m_bSelect = bSelect;
		if(bSelect)
		{
			SetAlpha(0.5f);
		}
		else
		{
			SetAlpha(1f);
		}
	}
	
	public void CollisionEnable(bool bEnable)
	{
		if(m_boxCollider != null)
			m_boxCollider.enabled = bEnable;
	}
}
