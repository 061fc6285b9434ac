/*
 * Hero record whose InitData resolves hero_id to its CsvData row, using the id as a string key
 * into the global table.
 */
using Sfs2X.Entities.Data;

public class HeroData : BaseEntity
{
    public HeroData()
    {

    }
    public HeroData(ISFSObject dt)
        : base(dt)
    {
        InitData();
    }
    public int id; //ID
    public int hero_id;//英雄ID
    public int level;
    public CsvData hero;

    public int fc;

    public override void InitData()
    {
        hero =  (CsvData)GlobalData.csvTable[hero_id.ToString()];
    }
}
