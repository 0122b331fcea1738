/*
 * Records, for one board slot, which tile currently occupies it. Init sets the slot and its
 * occupant to the same index, so each tile starts in its own place, and SetNowTileIndex updates
 * the occupant as tiles are swapped.
 */
using UnityEngine;

public class LogicTile
{
    //--------------------------------------------------------------------------
    int m_iTileIndex;                       // 타일 양끝부터 1차원 인덱스 부여
    int m_iNowCubeTileIndex;                // 자기에게 맞는 큐브타일 인덱스
    //--------------------------------------------------------------------------
    public LogicTile()
    {

    }
    //--------------------------------------------------------------------------
    public void Init(int iIndex)
    {
        m_iTileIndex = iIndex;
        m_iNowCubeTileIndex = iIndex;
    }

    //--------------------------------------------------------------------------
    public int GetNowTileIndex()
    {
        return m_iNowCubeTileIndex;
    }

    //--------------------------------------------------------------------------
    public void SetNowTileIndex(int iIndex)
    {
        m_iNowCubeTileIndex = iIndex;
    }
}
