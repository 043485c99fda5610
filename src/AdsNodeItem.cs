/*
 * Serializable records for an ads node. AdsNodeItem holds a node name, a level and three nested
 * items, each with a type string, and rate also has a star string. The two variants each leave out
 * adv or rate.
 */
using LitJson; 

[System.Serializable]
public class AdsNodeItem
{
    public string node;
    public int lv;
    public advItem adv;
    public rateItem rate;
    public adnItem adn;
}

[System.Serializable]
public class AdsNodeItem_NoAdv
{
    public rateItem rate;
    public adnItem adn;
}

[System.Serializable]
public class AdsNodeItem_NoRate
{
    public advItem adv;
    public adnItem adn;
}

[System.Serializable]
public class advItem
{
    public string type;
}

[System.Serializable]
public class rateItem
{
    public string type;
    public string star;
}

[System.Serializable]
public class adnItem
{
    public string type;
}
