/*
 * Runs a drag-and-drop mode on a 3x3 board. Pressing picks a tile, and holding drags it above the
 * board while the tile directly beneath it is highlighted as the target. Releasing swaps the two
 * tiles, or returns the dragged tile to its slot when there is no target. A solved board sets a
 * clear flag and restarts a timer; Update then ignores input for 3 seconds before building a new
 * board with a different picture.
 */
using UnityEngine;

public class PuzzleType2 : MonoBehaviour {
    //--------------------------------------------------------------------------
    int m_iRandomImage = -1;
    int m_iMaxTileOnesideCount = 3;
    int m_iMaxPictureCount = 6;

    //--------------------------------------------------------------------------
    // 선택된 큐브타일들
    CubeTile m_kSrcTile = null;
    CubeTile m_kDestTile = null;
    bool m_bClear;
    TimeHelper m_kClearTimer;
    float m_fSrcHeight;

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
            // Picks 1..6, as Range excludes the int upper bound, and never repeats the previous
            // picture; the first call accepts any value since the stored one starts at -1.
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
        // The flag is cleared before rebuilding so the next frame accepts input again.
        m_bClear = false;
        CubeTileGenerator.Instance.CreateTiles(m_iMaxTileOnesideCount, GetRandomImage());
    }

    //--------------------------------------------------------------------------
    void Update () {

        if (m_bClear)
        {
            // Input is ignored during the 3-second pause after a clear. Afterwards a new board
            // replaces the solved one, and that frame does nothing else.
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
                            m_kSrcTile.Select(true);
                            // The tile's starting world height is kept so the drag height is
                            // measured from it rather than from wherever the drag has left the
                            // tile.
                            m_fSrcHeight = m_kSrcTile.transform.position.y;
                        }
                    }
                }
                else // 드래그 앤 드랍을 위한 처리
                {
                    // 선택된 타일을 화면위치에 따라 XZ 이동
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        RaycastHit hit;
                        if (Physics.Raycast(ray, out hit, 1000, CubeTile.m_tileLayer))
                        {
                            // 높잇값을 약간 높혀서 타일 선택시 최종 위치에 타일UI가 보이게함
                            Vector3 kPickPos = hit.point;
                            // The tile follows the cursor's hit point on the tile layer, lifted
                            // 1.5 scaled units above its starting height; if the ray misses, the
                            // tile stays where it was.
                            kPickPos.y = m_fSrcHeight + 1.5f * GlobalConstant.g_fPlaceScale;
                            m_kSrcTile.transform.position = kPickPos;
                        }
                    }

                    // 선택된 타일 바로 아래 있는 타일을 선택된 타일로 지정
                    {
                        // 선택된 타일 '1' 밑에서 피킹해본다.
                        Vector3 kPickPos = m_kSrcTile.transform.position;
                        // The downward probe starts one scaled unit below the dragged tile, which
                        // is 0.5 scaled units above its starting height. The source is excluded
                        // below in case the probe hits it.
                        kPickPos.y -= 1f * GlobalConstant.g_fPlaceScale;
                        // 체작람은 타일위치에서 y 방향으로만 ... 
                        RaycastHit hit;
                        if (Physics.Raycast(kPickPos, -Vector3.up, out hit, 1000, CubeTile.m_tileLayer))
                        {
                            CubeTile kTile = hit.transform.GetComponent<CubeTile>();
                            // Only a different tile becomes the target, and the previous target is
                            // unhighlighted before the new one is highlighted.
                            if (kTile != null && kTile != m_kSrcTile)
                            {
                                if (m_kDestTile != null)
                                {
                                    m_kDestTile.Over(false);
                                }
                                m_kDestTile = kTile;
                                m_kDestTile.Over(true);
                            }
                        }
                        else
                        {
                            // 선택된 거 아니다.
                            if (m_kDestTile != null)
                            {
                                // With nothing beneath, the target is dropped, so a release now
                                // puts the tile back.
                                m_kDestTile.Over(false);
                            }
                            m_kDestTile = null;

                        }
                    }
                }
            }


            if (Input.GetButtonUp("Fire1"))
            {
                if (m_kSrcTile != null)
                {
                    // GetButton is false on the frame of release, so this block acts on the target
                    // found in the last drag frame.
                    if (m_kDestTile != null) // 스왑!
                    {
                        SingletonMono<CubeTileManager>.Instance.SwapTile(m_kSrcTile, m_kDestTile);
                        m_kDestTile.Over(false);
                        // 클리어 체크
                        m_bClear = SingletonMono<CubeTileManager>.Instance.IsClear_Type1();
                        if (m_bClear)
                        {
                            // The timer restarts at the moment of clearing, so the 3-second pause
                            // is counted from this release.
                            m_kClearTimer.Reset();
                        }
                    }
                    else // 스왑과 클리어..... 체크 Pass
                    {
                        // 타일 위치 원복
                        m_kSrcTile.SetDestIndexAndPosition(m_kSrcTile.GetTileDestIndex());
                    }
                    m_kSrcTile.Select(false);
                    m_kSrcTile = null;
                    m_kDestTile = null;
                }
            }
        }
    }
}
