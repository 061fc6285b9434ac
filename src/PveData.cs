using System.Collections.Generic;

/// <summary>
/// One PVE chapter: its sections in order, each PvePlot holding the chapter's stages.
/// </summary>
public class PveData
{
    public List<PvePlot> mPvePlot = new List<PvePlot>();
}
