/*
 * Builds the puzzle board. On each CreateTiles call it empties the play and preview parents,
 * re-centres and scales them for the requested grid size, and resets CubeTileManager. It then
 * instantiates one play tile per cell, registered with the manager, plus an unregistered preview
 * copy when a preview parent exists, all sharing one material chosen by map index. Awake must run
 * first, because it finds the two parents and loads the tile prefab. The shuffle runs only after
 * every play tile is registered, and the final step sets the scale of this object's parent, so the
 * generator needs a parent transform.
 */
using UnityEngine;

public class CubeTileGenerator : MonoBehaviour
{
    static CubeTileGenerator kInst = null;
    /// <summary>
    /// Found with FindObjectOfType on first access and then cached; it stays null when no generator
    /// exists in the scene.
    /// </summary>
    public static CubeTileGenerator Instance
    {
        get
        {
            if (kInst == null)
                kInst = FindObjectOfType(typeof(CubeTileGenerator)) as CubeTileGenerator;
            return kInst;
        }
    }
    //--------------------------------------------------------------------------
    void OnDestroy()
    {
        // Dropping the cached reference makes the next Instance access search the scene again
        // instead of returning a destroyed object.
        kInst = null;
    }

    //--------------------------------------------------------------------------
    GameObject m_cubePrefab = null;
    Transform m_parentPuzzle = null;
    Transform m_parentPuzzleComplete = null;
    int m_iTotalTileCount = 0;
    int m_iOnesideTileCount = 3;
    //--------------------------------------------------------------------------
    void Awake()
    {
        // Both parents are looked up by child name. If "PuzzleType" is missing, CreateTiles logs
        // an error and builds nothing; a missing "PuzzleOri" only skips the preview copies.
        m_parentPuzzle = transform.Find("PuzzleType");
        m_parentPuzzleComplete = transform.Find("PuzzleOri");

        // 시드값 설정...
        Random.InitState(System.Environment.TickCount);
        Shader.SetGlobalFloat("_GlobalLightEstimation", 1.0f);

        // Loaded once here; if the asset is missing, m_cubePrefab stays null and CreateTiles
        // creates no tiles and skips the shuffle.
        m_cubePrefab = Resources.Load<GameObject>("Prefabs/CubeTile");
    }
    //--------------------------------------------------------------------------
    public void CreateTiles(int iOneSideCount, int iMapIndex, float fTum = 0f, bool bShuffle = true, bool bCreateCollider = true)
    {
        if (m_parentPuzzle == null)
        {
            Debug.LogError("Parent no exist");
            return;
        }

        // The preview parent is emptied only when the play parent had children, so both are
        // cleared together on rebuilds.
        int iCount = m_parentPuzzle.childCount;
        if (iCount > 0)
        {
            NGUITools.DestroyChildren(m_parentPuzzle);
            if(m_parentPuzzleComplete != null)
                NGUITools.DestroyChildren(m_parentPuzzleComplete);
        }

        // 변수 셋팅
        m_iOnesideTileCount = iOneSideCount;
        // For a side count of 3 this gives 9 cells, and the play parent below moves to -(3/2)+0.5
        // = -1.0 on x and z; for a side count of 2 it moves to -0.5.
        m_iTotalTileCount = m_iOnesideTileCount* m_iOnesideTileCount;
        // 부모 포지션 셋팅
        // 부모 포지션 보정
        m_parentPuzzle.localPosition = new Vector3(-(m_iOnesideTileCount / 2f) + 0.5f, 0f, -(m_iOnesideTileCount / 2f) + 0.5f);
        if (m_parentPuzzleComplete != null)
        {
            const float complete_scale = 0.5f;
            // For n = 3, x_offset = 0.5 * 2.5 = 1.25, so the half-size preview sits at x = -1.5 +
            // 1.25 = -0.25 and z = 3 * 0.7 = 2.1 in local units.
            float x_offset = complete_scale * (m_iOnesideTileCount-0.5f);

            m_parentPuzzleComplete.localPosition = new Vector3(-(m_iOnesideTileCount / 2f) + x_offset, 0f, m_iOnesideTileCount * 0.7f);
            m_parentPuzzleComplete.localScale = new Vector3(complete_scale, complete_scale, complete_scale);
        }

        // The manager is reset before any tile is added, because AddCubeTile uses Dictionary.Add
        // keyed by tile index and would throw on indexes left over from a previous board.
        SingletonMono<CubeTileManager>.Instance.SetTileCountAndClear(m_iOnesideTileCount);

        // 생성된 타일에 적용할 매터리얼
        string kPath = "Material/TileMat" + iMapIndex.ToString();
        // For map index 4 the path is "Material/TileMat4"; if no such asset exists, kMat is null
        // and is passed to every tile as is.
        Material kMat = Resources.Load<Material>(kPath);

        // 만들어진 순서대로 각각에 고유한 아이디 부여
        if (m_cubePrefab != null)
        {
            for (int i = 0; i < m_iTotalTileCount; ++i)
            {
                // 1. 플레이용 타일 생성
                GameObject kObj = Instantiate(m_cubePrefab);
                CubeTile kCubeTile =kObj.GetComponent<CubeTile>();
                // Each play tile gets id i in creation order and is registered in that same order,
                // so list position and id line up for the manager's index-based swaps.
                kCubeTile.CreateTile(i, m_parentPuzzle, fTum, bCreateCollider);

                // 타일별 매터리얼 셋팅
                kCubeTile.SetMaterial(kMat);

                // 매니저에 등록
                SingletonMono<CubeTileManager>.Instance.AddCubeTile(kCubeTile);


                if ( m_parentPuzzleComplete != null)
                {
                    // 2. 정답보여줄 완성본 생성
                    kObj = Instantiate(m_cubePrefab);
                    kCubeTile = kObj.GetComponent<CubeTile>();
                    // Preview copies get a zero fTum and no collider and are never registered with
                    // the manager, so swaps and clear checks see only the play tiles.
                    kCubeTile.CreateTile(i, m_parentPuzzleComplete, 0f, false);

                    // 타일별 매터리얼 셋팅
                    kCubeTile.SetMaterial(kMat);
                }
            }

            // Shuffling happens only after every play tile has been registered, since ShuffleTile
            // reads the manager's logic map for all n*n indexes.
            if (bShuffle)
            {
                // 랜덤하게 섞기
                SingletonMono<CubeTileManager>.Instance.ShuffleTile();
            }
        }

        // PlaceNode 스케일 미리 적용 (테스트)
        this.transform.parent.localScale = new Vector3(GlobalConstant.g_fPlaceScale, GlobalConstant.g_fPlaceScale, GlobalConstant.g_fPlaceScale);
    }
}
