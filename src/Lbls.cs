/*
 * Maps fixed English interface strings to Chinese display text through one lazily created shared
 * instance. getDisplayByName upper-cases its input before looking it up and returns the input
 * unchanged when there is no match. IsAndEnCh classifies a string: it is false when the string
 * contains CJK characters or consists only of digits and number punctuation, and true otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public class Lbls
{
    static Lbls _instance;
    /// <summary>
    /// The instance is created on first access and reused after that.
    /// </summary>
    public static Lbls Instance
    {
        get
        {
            if(_instance == null)
                _instance = new Lbls();

            return _instance;
        }
    }


    /// <summary>
    /// Keys must be upper case to be reached through getDisplayByName, because the lookup
    /// upper-cases its argument. They must also be unique, since Dictionary.Add throws on a
    /// duplicate key and would break the constructor.
    /// </summary>
    Dictionary<string, string>  dic = new Dictionary<string, string>();
    
    public Lbls()
    {
        dic.Add("DO IT", "执行");
        dic.Add("BATHTUB", "浴缸");
        dic.Add("BED", "床");
        dic.Add("BEDLAMP", "床头灯");
        dic.Add("BEDSTAND", "床头柜");
        dic.Add("BONSAI", "盆景");
        dic.Add("BOOKCASE", "书柜");
        dic.Add("CARPET", "地毯");
        dic.Add("CEILING", "天花板");
        dic.Add("CLOSESTOOL", "马桶");
        dic.Add("CUPBOARD", "橱柜");
        dic.Add("DRESSER", "梳妆台");
        dic.Add("FIREPLACE", "壁炉");
        dic.Add("FLOOR", "地板");
        dic.Add("FLOORLAMP", "立灯");
        dic.Add("FRAME", "木架");
        dic.Add("FRIDGE", "冰箱");
        dic.Add("MAT", "垫子");
        dic.Add("SINK", "水槽");
        dic.Add("STOOL", "凳子");
        dic.Add("STORAGE", "仓库");
        dic.Add("TABLE", "桌子");
        dic.Add("TEAPOY", "小桌");
        dic.Add("WALL", "墙壁");
        dic.Add("WALLCUPBOARD", "吊柜");
        dic.Add("WASGER", "洗衣机");
        dic.Add("WINDOW", "窗户");
        dic.Add("SOFA", "沙发");
        dic.Add("WASHER", "洗衣机");
        dic.Add("BUY A NEW SOFA", "买一个沙发");
        dic.Add("INSTALL THE CEILING", "安装天花板");
        dic.Add("GET A TEAPOY", "获得一个茶几");
        dic.Add("LAY A SOFA CARPET", "铺一张沙发地毯");
        dic.Add("INSTALL THE FRAME", "安装门槛");
        dic.Add("INSTALL THE WINDOW", "安装窗户");
        dic.Add("INSTALL A FIREPLACE", "安装壁炉");
        dic.Add("INSTALL A BOOLCASE", "安装书柜");
        dic.Add("GET A FLOORLAMP", "买一个落地灯");
        dic.Add("BUY A NEW BED", "买一个新床");
        dic.Add("LAY A CARPET", "铺上一张地毯");
        dic.Add("GET A NEW BEDSTAND", "买一个床头柜");
        dic.Add("REFURBISH THE FLOOR", "地板翻新");
        dic.Add("HANG THE WALLPAPER", "粘贴壁纸");
        dic.Add("GET A BEDLAMP", "得到一个床头灯");
        dic.Add("GET A BONSAI", "得到一个盆景");
        dic.Add("LAY A BED CARPET", "铺上地毯");
        dic.Add("INSTALL A DRESSER", "安装一个梳妆台");
        dic.Add("GET A FRAME", "得到一个框架");
        dic.Add("WE NEED A NEW FRIDGE", "我们需要一台新冰箱");
        dic.Add("GET A SINK", "得到一个水槽");
        dic.Add("WE NEED A TABLE", "我们需要一张桌子");
        dic.Add("GET A WALLCUPBOARD", "得到一个吊柜");
        dic.Add("LAY A BATH MAT", "铺上浴垫");
        dic.Add("GET A STOOL", "得到一个凳子");
        dic.Add("INSTALL A WASH TABLE", "安装洗涤台");
        dic.Add("REFURBISH THE WALL", "翻新墙壁");
        dic.Add("GET A NEW WASHER", "买台新洗衣机");
        dic.Add("INSTALL THE BATHTUB", "安装浴缸");
        dic.Add("BUILD BATHROOM TO UNLOCK HAPPY FOX", "建造浴室解锁快乐狐狸");
        dic.Add("SIDE QUEST", "支线任务");
        dic.Add("DINING ROOM", "餐厅");
        dic.Add("BATHROOM", "浴室");
        dic.Add("STUDY ROOM", "书房");
        dic.Add("BEDROOM", "卧室");
        dic.Add("ENTER", "进入");
        dic.Add("Free", "免费");
        dic.Add("FREE", "免费");
        dic.Add("SKILL", "技能");
        dic.Add("AVAILABLE", "有效");
        dic.Add("LIVING ROOM", "起居室");
        dic.Add("UNDER CONSTRUCTION...", "建造中");
        dic.Add("NOW GO !", "现在开始");
        dic.Add("LUCKY WHEEL", "幸运转盘");
        dic.Add("COMING SOON...", "即将到来");
        dic.Add("CLICK TO CANCLE", "点击取消");
        dic.Add("LOCKED", "锁定");
        dic.Add("RED NOVA", "红色新星");
        dic.Add("COPPER TANK", "铜罐");
        dic.Add("FLYING POLICE", "飞行警察");
        dic.Add("DOLL", "玩偶");
        dic.Add("ROLLER COMPACTING", "压路机");
        dic.Add("FILL COMPLETED", "填充完成");
    }

    /// <summary>
    /// TryGetValue overwrites the initial text even on a miss, and the miss branch then replaces it
    /// with the original name. For example, "sofa" is looked up as "SOFA" and is found. A null name
    /// throws when ToUpper is called.
    /// </summary>
    public string getDisplayByName(string name)
    {
        string result = "未找到";
        bool isExist = dic.TryGetValue(name.ToUpper(), out result);
        if(!isExist)
        {
            result = name;
            IsAndEnCh(name);
        }
        return result;
    }

    public static bool IsAndEnCh(string input)
    {
        // Any character from U+2E80 to U+9FFF, the CJK radical and ideograph ranges, gives false.
        if(Regex.IsMatch(input, "[\u2e80-\u9fff]"))
        {
            return false;
        }
        else if(Regex.IsMatch(input, @"^[0-9:\.!,-]{3,}$"))
        {
            return false;
        }
        return true;
    }
}
