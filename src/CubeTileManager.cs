/*
 * Keeps the board's logical state: the grid size, the play tiles in registration order, and a map
 * from each slot index to the LogicTile recording which tile now sits in that slot.
 * SetTileCountAndClear must run before tiles are added. AddCubeTile registers each tile as the
 * occupant of its own slot. ShuffleTile and the two SwapTile overloads move tiles between slots
 * while keeping the map and the tiles in step, and IsClear_Type1 reports whether every tile is
 * back in its own slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class CubeTileManager : SingletonMono<CubeTileManager>
{
    /// <summary>
    /// Set to 1 / column count and 1 / row count by SetTileCountAndClear, e.g. 1/3 ≈ 0.333 for a
    /// 3-wide grid.
    /// </summary>
    static public float ms_fTileWidth;
    static public float ms_fTileHeight;
    //--------------------------------------------------------------------------
    int m_TileXCount = 3;
    int m_TileYCount = 3;
    List<CubeTile> m_listCubeTile = new List<CubeTile>();
    Dictionary<int, LogicTile> m_mapLogicTile = new Dictionary<int, LogicTile>();
    //--------------------------------------------------------------------------
    public void SetTileCountAndClear(int iXCount, int iYCount = 0)
    {
        m_TileXCount = iXCount;
        // A row count of zero or less, the default, makes the grid square.
        if (iYCount > 0)
        {
            m_TileYCount = iYCount;
        }
        else
        {
            m_TileYCount = iXCount;
        }
        ms_fTileWidth = 1.0f / m_TileXCount;
        ms_fTileHeight = 1.0f / m_TileYCount;

        m_listCubeTile.Clear();
        m_mapLogicTile.Clear();
    }

    //--------------------------------------------------------------------------
    public int GetTileCount()
    {
        // Returns the column count only, which matches the board's side length just for square
        // grids.
        return m_TileXCount;
    }

    //--------------------------------------------------------------------------
    public int GetTileXCount()
    {
        return m_TileXCount;
    }

    //--------------------------------------------------------------------------
    public int GetTileYCount()
    {
        return m_TileYCount;
    }
    //--------------------------------------------------------------------------
    public void AddCubeTile( CubeTile kTile )
    {
        m_listCubeTile.Add(kTile);

        LogicTile kLogic = new LogicTile();
        kLogic.Init(kTile.GetTileIndex());
        // Dictionary.Add throws on a repeated tile index, so each index may be registered once per
        // board.
        m_mapLogicTile.Add(kTile.GetTileIndex(), kLogic);
    }

    //--------------------------------------------------------------------------
    public bool IsClear_Type1()
    {
        // An empty board counts as cleared, since the loop then never finds a mismatch.
        bool bResult = true;
        for(int i=0; i<m_listCubeTile.Count;++i)
        {
            if ( m_listCubeTile[i].GetTileIndex() != m_listCubeTile[i].GetTileDestIndex())
            {
                bResult = false;
                break;
            }
        }
        return bResult;
    }

    //--------------------------------------------------------------------------
    public void SwapTile(int iSrcIndex, int iDestIndex)
    {
        // Both arguments are slot indexes. The map gives the tile in each slot, and that value is
        // used as a list position, so the list is expected to hold tiles in index order, as it
        // does when they are added in creation order.
        int iSrcNowIndex = m_mapLogicTile[iSrcIndex].GetNowTileIndex();
        int iDestNowIndex = m_mapLogicTile[iDestIndex].GetNowTileIndex();
        // 갯수 and 위치변경
        m_listCubeTile[iSrcNowIndex].SetDestIndexAndPosition(iDestIndex);
        m_listCubeTile[iDestNowIndex].SetDestIndexAndPosition(iSrcIndex);
        // 로직만 변경
        m_mapLogicTile[iSrcIndex].SetNowTileIndex(iDestNowIndex);
        m_mapLogicTile[iDestIndex].SetNowTileIndex(iSrcNowIndex);
    }

    //--------------------------------------------------------------------------
    public void SwapTile(CubeTile kSrc, CubeTile kDest)
    {
        // This overload starts from tiles rather than slots: each tile's destination index is its
        // current slot. Swapping those slots and writing each tile's own index into the other's
        // former slot keeps the map and the tiles consistent. Swapping a tile with itself changes
        // nothing.
        int iSrcIndex = kSrc.GetTileDestIndex();
        int iDestIndex = kDest.GetTileDestIndex();
        // 갯수 and 위치변경
        kSrc.SetDestIndexAndPosition(iDestIndex);
        kDest.SetDestIndexAndPosition(iSrcIndex);
        // 로직만 변경
        m_mapLogicTile[iSrcIndex].SetNowTileIndex(kDest.GetTileIndex());
        m_mapLogicTile[iDestIndex].SetNowTileIndex(kSrc.GetTileIndex());
    }

    //--------------------------------------------------------------------------
    public void ShuffleTile()
    {
        int iIndex = 0;
        int iMaxCount = m_TileXCount * m_TileYCount;
        // Each slot in turn is swapped with a random other slot, so a 3x3 grid gets nine swaps
        // drawn from slots 0..8 (Random.Range excludes its int upper bound). At least two tiles
        // are needed for a partner to exist.
        for (iIndex = 0; iIndex < iMaxCount; ++iIndex)
        {
            int iRandNum = 0;
            int iNowTileIndex = m_mapLogicTile[iIndex].GetNowTileIndex();
            while (true) {
                iRandNum = Random.Range(0, iMaxCount);
                if (iRandNum != iIndex)
                {
                    int iRandNowTileIndex = m_mapLogicTile[iRandNum].GetNowTileIndex();
                    if (iRandNowTileIndex != iNowTileIndex)
                        break;
                }
            }
            SwapTile(iIndex, iRandNum);
        }
    }
}
