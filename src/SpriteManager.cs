/*
 * Turns numeric card and icon ids into sprites from arrays set in the inspector. Ids outside each
 * method's accepted range fall back to nomalIcon. Each card family has its own numbering: wonders
 * 1–12, era cards grouped by hundreds, science 1–8 (0–8 for the animated set), develop cards
 * counted from 401, and chain icons from a fixed list of ids. Each array has to be filled in the
 * order these offsets expect.
 */
using UnityEngine;

public class SpriteManager : MonoBehaviour {

    [SerializeField]
    private Sprite nomalIcon;

    [SerializeField]
    private Sprite[] spriteWonderCards;
    /// <summary>
    /// Ids 1–12 map to slots 0–11, e.g. cardNo 5 gives spriteWonderCards[4].
    /// </summary>
    public Sprite GetSpriteWonderCard(int cardNo)
    {
        if (cardNo < 1 || cardNo > 12)
        {
            return nomalIcon;
        } 
        return spriteWonderCards[cardNo - 1];
    }

    [SerializeField]
    private Sprite[] spriteEraCards_1;
    [SerializeField]
    private Sprite[] spriteEraCards_2;
    [SerializeField]
    private Sprite[] spriteEraCards_3;
    /// <summary>
    /// The hundreds digit picks the array and the rest is the slot, e.g. 205 gives
    /// spriteEraCards_2[5]. Ids below 100 give nomalIcon, and every id of 300 or more goes to the
    /// third array.
    /// </summary>
    public Sprite GetSpriteEraCard(int cardNo)
    {
        if (cardNo >= 100 && cardNo < 200)
        {
            return spriteEraCards_1[cardNo - 100];
        }else if(cardNo >= 200 && cardNo < 300)
        {
            return spriteEraCards_2[cardNo - 200];
        }else if(cardNo >= 300)
        {
            return spriteEraCards_3[cardNo - 300];
        }

        return nomalIcon;
    }

    [SerializeField]
    private Sprite[] spriteScience;
    public Sprite GetSpriteScience(int cardNo)
    {
        if (cardNo < 1 || cardNo > 8)
        {
            return nomalIcon;
        }
        return spriteScience[cardNo - 1];
    }

    [SerializeField]
    private Sprite[] spriteScienceAnim;
    /// <summary>
    /// Unlike GetSpriteScience, the id is used directly as the slot, so 0 is accepted and 8 gives
    /// slot 8.
    /// </summary>
    public Sprite GetSpriteScienceAnim(int cardNo)
    {
        if (cardNo < 0 || cardNo > 8)
        {
            return nomalIcon;
        }
        return spriteScienceAnim[cardNo];
    }

    [SerializeField]
    private Sprite[] spriteDevelopsNormal;
    [SerializeField]
    private Sprite[] spriteDevelopsLight;

    /// <summary>
    /// Ids above 400 count from 401, e.g. 403 gives spriteDevelopsNormal[2]; GetSpriteDevelopLight
    /// uses the same offset into its own array.
    /// </summary>
    public Sprite GetSpriteDevelop(int cardNo)
    {
        if (cardNo <= 400)
        {
            return nomalIcon;
        } 
        return spriteDevelopsNormal[cardNo - 401];
    }

    public Sprite GetSpriteDevelopLight(int cardNo)
    {
        if (cardNo <= 400)
        {
            return nomalIcon;
        }
        return spriteDevelopsLight[cardNo - 401];
    }

    [SerializeField]
    private Sprite[] spriteChains;

    /// <summary>
    /// Values are the era card ids that have a chain icon. They are not in numeric order, and their
    /// order here matches the slots in GetChainSprite.
    /// </summary>
    private enum Duel_ChainStatus
    {
        LIGHTHOUSE = 302,
        FORTRESS = 306,
        HORSE = 210,
        BARRACKS = 211,
        LIBRARY = 217,
        MEDICINE = 218,
        FANE = 220,
        STATUE = 221,
        WATER = 223,
        ARENA = 305,
        ABATTOIR = 307,
        DATAPULT = 308,
        COLLEGE = 312,
        OBSERVATORY = 311,
        PARLIAMENT = 315,
        PANTHEON = 318,
        GARDEN = 317,
    }
    
    /// <summary>
    /// The slot follows the order of the cases, not the size of the id, e.g. 210 gives
    /// spriteChains[2] and 305 gives spriteChains[9]. Any id not in the list gives nomalIcon.
    /// </summary>
    public Sprite GetChainSprite(int chainId)
    {
        switch (chainId)
        {
            case (int)Duel_ChainStatus.LIGHTHOUSE: 
                return spriteChains[0];
            case (int)Duel_ChainStatus.FORTRESS: 
                return spriteChains[1];
            case (int)Duel_ChainStatus.HORSE: 
                return spriteChains[2];
            case (int)Duel_ChainStatus.BARRACKS: 
                return spriteChains[3];
            case (int)Duel_ChainStatus.LIBRARY: 
                return spriteChains[4];
            case (int)Duel_ChainStatus.MEDICINE: 
                return spriteChains[5];
            case (int)Duel_ChainStatus.FANE: 
                return spriteChains[6];
            case (int)Duel_ChainStatus.STATUE: 
                return spriteChains[7];
            case (int)Duel_ChainStatus.WATER: 
                return spriteChains[8];
            case (int)Duel_ChainStatus.ARENA:
                return spriteChains[9];
            case (int)Duel_ChainStatus.ABATTOIR:
                return spriteChains[10];
            case (int)Duel_ChainStatus.DATAPULT:
                return spriteChains[11];
            case (int)Duel_ChainStatus.COLLEGE:
                return spriteChains[12];
            case (int)Duel_ChainStatus.OBSERVATORY:
                return spriteChains[13];
            case (int)Duel_ChainStatus.PARLIAMENT:
                return spriteChains[14];
            case (int)Duel_ChainStatus.PANTHEON:
                return spriteChains[15];
            case (int)Duel_ChainStatus.GARDEN:
                return spriteChains[16];
            default: return nomalIcon;
        }

    }

}
