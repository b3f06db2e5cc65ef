/*
 * Loads a multilingual XML table from Resources and picks the English or Chinese row depending on
 * a version flag. It then caches one string per LanguageText value, plus a font named by the
 * FontName entry. Callers reach it through GetInstance, which creates a hidden persistent object
 * on first use; adding the component runs Awake before any string is read.
 */
using UnityEngine;
using System.Collections.Generic;
public class LanguageManager : MonoBehaviour {

    static LanguageManager instance = null;
    public static LanguageManager GetInstance()
    {
        if (instance == null)
        {
            GameObject Go_LanguageManager = new GameObject("Go_LanguageManager");
            Go_LanguageManager.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(Go_LanguageManager);
            instance = Go_LanguageManager.AddComponent<LanguageManager>();
        }
        return instance;
    }
    Dictionary<LanguageText, string> GameText = new Dictionary<LanguageText, string>();
    Font m_GameFont;


    //***************************************读取XML资源到对应文字上
    static XMLNode node;
    void Awake()
    {
        //不同语言的TXT文本资源，并解析XML资源
        TextAsset textFile = Resources.Load("Languages/" + "LanguageCandyBomb") as TextAsset;
        XMLParser parser = new XMLParser();
        node = parser.Parse(textFile.text);

        //读取Excel表格中的多语言文字
        XMLNodeList NodeLan = node.GetNodeList("ROOT>0>table");

        LanguageIndex index = LanguageIndex.English;

        //获取统一宏定义
        if (M_Functions.IsVersion_CN)
        {
            index = LanguageIndex.Chinese;
        }
        M_Functions.m_GameLanguage = index;
        //把对应的文字赋值
        GameText.Clear();
        // The numeric value of index selects the table node, so LanguageIndex order must match the
        // table order.
        XMLNode Node = NodeLan[(int)index] as XMLNode;
        System.Array arr = System.Enum.GetValues(LanguageText.CandyLands.GetType());
        foreach (LanguageText text in arr)
        {
            // Each enum name is read as an attribute prefixed with '@'.
            GameText.Add(text, Node.getVal("@" + text));
        }
        m_GameFont = Resources.Load<Font>("Font/" + GetGameText(LanguageText.FontName));
    }
    public string GetGameText(LanguageText key)
    {
        // The indexer throws for keys absent from the dictionary, but Awake loads every enum
        // value.
        return GameText[key];
    }
    public Font GetGameFont()
    {
        return m_GameFont;
    }

    public string GetGuideText(int Level,int index)
    {
        System.Type TypeGuide		= typeof(LanguageText);
        string strGuide_Text        = "Guide_Level_" + Level+"_"+index;
        // Maps the name Guide_Level_{Level}_{index} to its enum value; for example, Level 3 and
        // index 2 look up Guide_Level_3_2. If that name is not defined, it falls back to
        // Guide_Level_{Level}. If both fail, it logs an error and returns an empty string.
        try
        {
            return GetGameText((LanguageText)(int.Parse(System.Enum.Format(TypeGuide, System.Enum.Parse(TypeGuide,strGuide_Text),"d"))));
        }
        catch
        {
            try
            {
                return GetGameText((LanguageText)(int.Parse(System.Enum.Format(TypeGuide, System.Enum.Parse(TypeGuide, "Guide_Level_" + Level), "d"))));
            }
            catch
            {
                Debug.LogError("没有找到新手引导文字：Level_"+Level+"_"+index);
            }

        }
        return "" ;
    }

}
