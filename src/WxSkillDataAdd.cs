/*
 * CodeData keeps an int beside a check string derived from it, and Num returns 0 when the two no
 * longer agree. WxSkillConfig is a plain record of an id and six float parameters.
 */
using UnityEngine;

public class CodeData
{
    private int protectInt;//防止内存修改器

    private string codeInt;//验证数据

    public CodeData(int num = 0)
    {
        protectInt = num;
        codeInt = Encrypt(num);
    }
    public int Num
    {
        get
        {
            // Example: setting Num to 42 stores 42 and "42abc". If protectInt alone becomes 99,
            // the check compares "99abc" with "42abc" and Num reads 0.
            if (CheckNum())
            {
                return protectInt;
            }
            else
            {
                return 0;
            }
        }
        set
        {
            protectInt = value;
            codeInt = Encrypt(value);
        }
    }

    public string Encrypt(int num)
    {
        return num + "abc";
    }

    public bool CheckNum()
    {
        if (Encrypt(protectInt) == codeInt)//通过方法获得Int计算后的值，判断是否和codeInt一样
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
public class WxSkillConfig
{
    public int id;
    public float param1;//伤害
    public float param2;//jianshang
    public float param3;//shanghai
    public float param4;//jianshang
    public float param5;
    public float param6;
}
