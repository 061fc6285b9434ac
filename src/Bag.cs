/*
 * A bag record with an id, name, version and size; the Hashtable and ISFSObject constructors only
 * pass their argument to BaseEntity.
 */
using System;
using System.Collections;

using Sfs2X.Entities.Data;

public class Bag : BaseEntity
{
    public Int32 id;
    public string bag_name;
    public Int32 version;
    public Int32 size;
    public Bag() { }
    public Bag(Hashtable hashtable)
        : base(hashtable)
    {

    }
    /// <summary>
    /// 将ISFSObject对象转成hashtable对象
    /// </summary>
    /// <param name="dt">dt中存储hashtable对象的所有成员变量</param>
    public Bag(ISFSObject dt)
        : base(dt)
    {

    }
}
