/*
 * Runs a drag-and-drop mode on a 2x2 board. It differs from PuzzleType2 in how the target is
 * found: the cursor ray picks the target tile directly, and the dragged tile is placed just above
 * the point hit on it. A solved board spawns the endFX prefab under this object's parent, and
 * after a 3-second pause a new board with a different picture is built.
 */
using UnityEngine;

public class PuzzleType3 : MonoBehaviour {
    //--------------------------------------------------------------------------
    int m_iRandomImage = -1;
    /// <summary>
    /// A side count of 2 gives a four-tile board.
    /// </summary>
    int m_iMaxTileOnesideCount = 2;
    int m_iMaxPictureCount = 6;

    //--------------------------------------------------------------------------
    // 선택된 큐브타일들
    CubeTile m_kSrcTile = null;
    CubeTile m_kDestTile = null;
    bool m_bClear;
    TimeHelper m_kClearTimer;

    public GameObject endFX;


    // Use this for initialization
    void Start () {
        m_kClearTimer = new TimeHelper(true, true);
        CreateRandomTileState();
    }

    //--------------------------------------------------------------------------
    int GetRandomImage()
    {
        while (true)
        {
            // Draws 1..6 and rejects the picture used last, so consecutive boards always differ;
            // the -1 start lets the first draw pass.
            int iRand = Random.Range(1, m_iMaxPictureCount + 1);
            if (iRand != m_iRandomImage)
            {
                m_iRandomImage = iRand;
                return m_iRandomImage;
            }
        }
    }

    //--------------------------------------------------------------------------
    void CreateRandomTileState()
    {
        m_bClear = false;
        CubeTileGenerator.Instance.CreateTiles(m_iMaxTileOnesideCount, GetRandomImage());
    }

    //--------------------------------------------------------------------------
    void Update () {

        if (m_bClear)
        {
            // For 3 seconds after a clear, measured from the timer reset on the winning release,
            // Update returns before reading input.
            if( m_kClearTimer.GetElapsedTime() < 3f)
                return;

            CreateRandomTileState();
            return;
        }

        { // 마우스 드래그中 !!

            if (Input.GetButton("Fire1"))
            {
                // 탭한곳에 있는 타일을 선택된 타일로 지정
                if (m_kSrcTile == null)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, 1000, CubeTile.m_tileLayer))
                    {
                        CubeTile kTile = hit.transform.GetComponent<CubeTile>();
                        if (kTile != null)
                        {
                            m_kSrcTile = hit.transform.GetComponent<CubeTile>();
                            if (m_kSrcTile != null)
                            {
                                m_kSrcTile.Select(true);
                                // Collision is switched off for the picked tile and switched back
                                // on at release, so every path that ends a drag must re-enable it.
                                m_kSrcTile.CollisionEnable(false);
                            }
                        }
                    }
                }
                else // 드래그 앤 드랍을 위한 처리
                {
                    // 선택된 타일 아래에 존재하는 타일이랑 위치 바꾸기
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, 1000, CubeTile.m_tileLayer))
                    {
                        //피킹된 타일
                        CubeTile kTile = hit.transform.GetComponent<CubeTile>();
                        // A hit on the source itself is ignored, so only another tile becomes the
                        // target.
                        if (kTile != null && kTile != m_kSrcTile)
                        {
                            if (m_kDestTile != null)
                            {
                                m_kDestTile.Over(false);
                            }
                            m_kDestTile = kTile;
                            m_kDestTile.Over(true);
                            // 선택된 타일 위로 이동
                            Vector3 kPickPos = hit.point;
                            // The dragged tile sits half a scaled unit above the point hit on the
                            // target. It moves only when a different tile is hit, so over empty
                            // space it stays put.
                            kPickPos.y += 0.5f * GlobalConstant.g_fPlaceScale;
                            m_kSrcTile.transform.position = kPickPos;
                        }
                    }
                    else
                    {
                        // 선택된 거 아니다.
                        if (m_kDestTile != null)
                        {
                            m_kDestTile.Over(false);
                        }
                        // Outside any tile the target is dropped, and releasing there puts the
                        // dragged tile back in its slot.
                        m_kDestTile = null;
                    }
                }
            }


            if (Input.GetButtonUp("Fire1"))
            {
                if (m_kSrcTile != null)
                {
                    if (m_kDestTile != null) // 스왑!
                    {
                        // The swap uses the last highlighted target, and the clear check below
                        // sees the board after the swap.
                        SingletonMono<CubeTileManager>.Instance.SwapTile(m_kSrcTile, m_kDestTile);
                        m_kDestTile.Over(false);
                        // 클리어 체크
                        m_bClear = SingletonMono<CubeTileManager>.Instance.IsClear_Type1();
                        if (m_bClear)
                        {
                            m_kClearTimer.Reset();
                            // The effect is placed relative to this object's parent at local (0,
                            // 0.5, 0), with unit scale and no rotation.
                            GameObject kFxObj = GameObject.Instantiate(endFX);
                            if (kFxObj != null)
                            {
                                kFxObj.transform.parent = this.transform.parent;
                                kFxObj.transform.localPosition = new Vector3(0, 0.5f, 0);
                                kFxObj.transform.localScale = Vector3.one;
                                kFxObj.transform.localRotation = Quaternion.identity;
                            }
                        }
                    }
                    else // 스왑과 클리어..... 체크 Pass
                    {
                        // 타일 위치 원복
                        m_kSrcTile.SetDestIndexAndPosition(m_kSrcTile.GetTileDestIndex());
                    }
                    m_kSrcTile.Select(false);
                    // Collision is restored before the reference is dropped, so the tile can be
                    // picked again on the next press.
                    m_kSrcTile.CollisionEnable(true);
                    m_kSrcTile = null;
                    m_kDestTile = null;
                }
            }
        }
    }
}
