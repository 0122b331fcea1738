/*
 * Runs a click-to-swap mode on a 3x3 board. While the fire button is held, the tile under the
 * cursor is highlighted. The first release selects a source tile, and the second release swaps it
 * with the tile under the cursor through CubeTileManager. After each swap the board is checked,
 * and a solved board is at once replaced by a new shuffled one with a different picture.
 */
using UnityEngine;

public class PuzzleType1 : MonoBehaviour {

    //--------------------------------------------------------------------------
    int m_iRandomImage = -1;
    int m_iMaxTileOnesideCount = 3;
    int m_iMaxPictureCount = 6;

    //--------------------------------------------------------------------------
    // 선택된 큐브타일들
    CubeTile m_kSrcTile = null;
    CubeTile m_kDestTile = null;
    CubeTile m_kNowOverTile = null;
    
    //--------------------------------------------------------------------------
    void Start()
    {
        CreateRandomTileState();
    }

    //--------------------------------------------------------------------------
    int GetRandomImage()
    {
        while (true)
        {
            // Random.Range with ints excludes the upper bound, so picks are 1..6. A repeat of the
            // previous picture is rejected, while the first call accepts any value because the
            // stored one starts at -1. At least two pictures are needed for the loop to end.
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
        CubeTileGenerator.Instance.CreateTiles(m_iMaxTileOnesideCount, GetRandomImage());
    }

    //--------------------------------------------------------------------------
    void Update()
    {
        if (Input.GetButton("Fire1"))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only colliders on the tile layer within 1000 units are considered.
            if (Physics.Raycast(ray, out hit, 1000, CubeTile.m_tileLayer))
            {
                CubeTile kTile = hit.transform.GetComponent<CubeTile>();
                if (kTile != null)
                {
                    // The highlight changes only when the cursor reaches another tile, and the
                    // previous tile is unhighlighted first.
                    if (m_kNowOverTile != kTile)
                    {
                        if (m_kNowOverTile != null)
                        {
                            m_kNowOverTile.Over(false);
                        }
                        kTile.Over(true);
                        m_kNowOverTile = kTile;
                    }
                }
            }
        }

        if (Input.GetButtonUp("Fire1"))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000, CubeTile.m_tileLayer))
            {
                if (m_kSrcTile == null)
                {
                    m_kSrcTile = hit.transform.GetComponent<CubeTile>();
                    m_kSrcTile.Select(true);
                    // The hover reference is dropped without unhighlighting, so the next held
                    // press highlights the tile under the cursor even if it was already
                    // highlighted.
                    m_kNowOverTile = null;
                }
                else if (m_kDestTile == null)
                {
                    m_kDestTile = hit.transform.GetComponent<CubeTile>();
                    // Releasing on the source tile again swaps it with itself, which leaves the
                    // board unchanged and just deselects it.
                    SingletonMono<CubeTileManager>.Instance.SwapTile(m_kSrcTile, m_kDestTile);
                    m_kSrcTile.Select(false);
                    m_kDestTile.Select(false);
                    m_kSrcTile = null;
                    m_kDestTile = null;

                    if (SingletonMono<CubeTileManager>.Instance.IsClear_Type1())
                    {
                        Debug.Log("Clear");
                        CreateRandomTileState();
                    }
                }
            }
        }
    }
}
