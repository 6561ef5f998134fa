/// <summary>
/// 背包里面得物品多少和类型
/// </summary>
public class PropItem {
    /// <summary>
    /// 物品ID
    /// </summary>
    public int itemid;
    /// <summary>
    /// 类型
    /// </summary>
    public byte recvtype;
    /// <summary>
    /// 道具限制数量
    /// </summary>
    public byte limitnum;
    /// <summary>
    /// 购买和使用的道具，货币类型
    /// </summary>
    public short usecointype;
    /// <summary>
    /// 价格
    /// </summary>
    public int usecoinval;
    /// <summary>
    /// 卖出价的货币类型
    /// </summary>
    public short recvcointype;
    /// <summary>
    /// 卖出的价格
    /// </summary>
    public int recvcoinval;

    /// <summary>
    /// Builds a MyJson object with one number node per field, keyed by the field's own name, and
    /// returns its text, so the JSON keys match the field set one to one.
    /// </summary>
    public override string ToString() {
        MyJson.JsonNode_Object root = new MyJson.JsonNode_Object();
        root["itemid"] = new MyJson.JsonNode_ValueNumber(itemid);
        root["recvtype"] = new MyJson.JsonNode_ValueNumber(recvtype);
        root["limitnum"] = new MyJson.JsonNode_ValueNumber(limitnum);
        root["usecointype"] = new MyJson.JsonNode_ValueNumber(usecointype);
        root["usecoinval"] = new MyJson.JsonNode_ValueNumber(usecoinval);
        root["recvcointype"] = new MyJson.JsonNode_ValueNumber(recvcointype);
        root["recvcoinval"] = new MyJson.JsonNode_ValueNumber(recvcoinval);
        return root.ToString();
    }
}


/// <summary>
/// 赠送和接受道具
/// </summary>
public class ThrowItem {
    /// <summary>
    /// 操作类型，0送出，1收到
    /// </summary>
    public byte opt;
    /// <summary>
    /// 赠送人的ID
    /// </summary>
    public int uidS;
    /// <summary>
    /// Kept as a byte next to uidS and serialized under the key "siteidS".
    /// </summary>
    public byte siteidS;
    /// <summary>
    /// 道具ID
    /// </summary>
    public int itemid;
    /// <summary>
    /// 道具在背包里的索引
    /// </summary>
    public byte index;
    /// <summary>
    /// 接收人得UID
    /// </summary>
    public int uidR;
    /// <summary>
    /// Kept as a byte next to uidR and serialized under the key "siteidR".
    /// </summary>
    public byte siteidR;
    /// <summary>
    /// 消耗物品得名称
    /// </summary>
    public string itemName = string.Empty;
    /// <summary>
    /// 消耗道具编号:
    /// </summary>
    public string consumeStr = string.Empty;
    /// <summary>
    /// 消耗道具数量
    /// </summary>
    public int comsumeNum;
    /// <summary>
    /// 效果物品名称
    /// </summary>
    public string effectStr = string.Empty;
    /// <summary>
    /// 效果物品数量
    /// </summary>
    public int effectNum;

    /// <summary>
    /// The string fields go into JsonNode_ValueString and every other field into
    /// JsonNode_ValueNumber; the strings start as string.Empty, so each string node gets an empty
    /// value rather than null unless a caller assigns null.
    /// </summary>
    public override string ToString() {
        MyJson.JsonNode_Object root = new MyJson.JsonNode_Object();
        root["opt"] = new MyJson.JsonNode_ValueNumber(opt);
        root["uidS"] = new MyJson.JsonNode_ValueNumber(uidS);
        root["siteidS"] = new MyJson.JsonNode_ValueNumber(siteidS);
        root["itemid"] = new MyJson.JsonNode_ValueNumber(itemid);
        root["index"] = new MyJson.JsonNode_ValueNumber(index);
        root["uidR"] = new MyJson.JsonNode_ValueNumber(uidR);
        root["siteidR"] = new MyJson.JsonNode_ValueNumber(siteidR);
        root["itemName"] = new MyJson.JsonNode_ValueString(itemName);
        root["consumeStr"] = new MyJson.JsonNode_ValueString(consumeStr);
        // The key copies the field name exactly as spelled, "comsumeNum", so any code reading this
        // JSON must use that spelling.
        root["comsumeNum"] = new MyJson.JsonNode_ValueNumber(comsumeNum);
        root["effectStr"] = new MyJson.JsonNode_ValueString(effectStr);
        root["effectNum"] = new MyJson.JsonNode_ValueNumber(effectNum);
        return root.ToString();
    }


}
