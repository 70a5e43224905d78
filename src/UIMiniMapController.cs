/*
 * Draws a minimap: a per-scene map texture plus one coloured sprite per living, non-disappearing
 * stage role, each cloned from a hidden template sprite. Every frame, Update creates sprites for
 * newly seen roles and moves each one to its role's world x/z times miniMapScale. It then shifts
 * the panel clip so the map scrolls with the player, taking into account the camera rotation that
 * Initialization applies to mapAnchor. Initialization, UpdateRole(uint) and RoleDisappear are
 * called from outside; sprite_MapRoles is the only record of which roles already have a sprite.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIMiniMapController : MonoBehaviourEx
{
    public GameObject mapAnchor;
    public UIPanel panel_MiniMap;
    public UITexture texture_Map;
    public UISprite sprite_MapRole;

    /// <summary>
    /// Converts world units to minimap UI units. Role sprites and the clip offset both use it, so
    /// they stay aligned. For example, a world x of 10 becomes 17.3.
    /// </summary>
    public float miniMapScale = 1.73f;

    /// <summary>
    /// Clones keyed by role id. Entries are removed only by Initialization or RoleDisappear, so a
    /// role that dies keeps its sprite frozen at its last position, because UpdateRole skips dead
    /// roles.
    /// </summary>
    Dictionary<uint, UISprite> sprite_MapRoles = new Dictionary<uint, UISprite>();


    void Update()
    {
        // Role sprites are repositioned before the clip moves, so both use the same frame's
        // positions.
        UpdateRole();
        if (Stage.Inst.player != null)
        {
            // Rotates the player's world position by the negative camera rotation about the
            // vertical axis, the same angle Initialization gives mapAnchor, before x and z are
            // taken as map coordinates.
            Vector3 position = Quaternion.AngleAxis(-Stage.Inst.cameraRotation, Vector3.up) * Stage.Inst.player.position;

            panel_MiniMap.clipOffset = new Vector2(position.x, position.z) * miniMapScale;
            // Moving the panel by the negative of its clip offset keeps the clip window fixed on
            // screen while the content slides under it by the player's scaled position.
            panel_MiniMap.cachedTransform.localPosition = -panel_MiniMap.clipOffset;
        }
    }


    public void Initialization()
    {
        // The template stays hidden; each clone is activated explicitly when it is created.
        sprite_MapRole.gameObject.SetActive(false);

        // Keys are copied first because removing entries while enumerating the dictionary would
        // throw.
        uint[] keys = new uint[sprite_MapRoles.Count];
        sprite_MapRoles.Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; ++i)
        {
            if (Stage.Inst.roles.ContainsKey(keys[i]))
            {
                continue;
            }

            Destroy(sprite_MapRoles[keys[i]].gameObject);
            sprite_MapRoles.Remove(keys[i]);
        }

        // Applied as a Z rotation because the map lies in the UI plane.
        mapAnchor.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Stage.Inst.cameraRotation);


        // If the stage has no data entry, the texture keeps its previous size.
        if (Data.Inst.stageData.ContainsKey(Stage.Inst.stageId))
        {
            texture_Map.width = (int)Data.Inst.stageData[Stage.Inst.stageId].mapWidth;
            texture_Map.height = (int)Data.Inst.stageData[Stage.Inst.stageId].mapHeight;
        }
        // The scene id is zero-padded to five digits; for example, sceneId 42 loads "MAP_00042".
        TextureManager.Load("MAP_" + Stage.Inst.sceneId.ToString("00000"), texture_Map);
    }


    /// <summary>
    /// Skips dead and disappearing roles, so RoleDisappear's removal is not undone by recreating
    /// the sprite the next frame.
    /// </summary>
    public void UpdateRole()
    {
        foreach (uint roleId in Stage.Inst.roles.Keys)
        {
            if (Stage.Inst.roles[roleId].isDead)
            {
                continue;
            }

            if (Stage.Inst.rolesDisappearing.ContainsKey(roleId))
            {
                continue;
            }


            if (sprite_MapRoles.ContainsKey(roleId) == false)
            {
                GameObject duplicate = (GameObject)Instantiate(sprite_MapRole.gameObject);
                duplicate.SetActive(true);
                // Clones share the template's parent so they live in the same map space. Scale and
                // rotation are reset because reparenting can change them.
                duplicate.transform.parent = sprite_MapRole.cachedTransform.parent;
                duplicate.transform.localScale = Vector3.one;
                duplicate.transform.localRotation = Quaternion.identity;

                UISprite result = duplicate.GetComponent<UISprite>();

                // Colour precedence: the player and roles the player owns are blue, same-force
                // roles are green, chest NPCs are a fixed amber, and everything else is red.
                // UpdateRole(uint) repeats this chain, so both must change together.
                if (roleId == Role.Inst.roleId)
                {
                    result.color = Consts.Unity_Color_MiniMapBlue;
                }
                else if (Stage.Inst.roles[roleId].ownerId == Role.Inst.roleId)
                {
                    result.color = Consts.Unity_Color_MiniMapBlue;
                }
                else if (Stage.Inst.roles[roleId].force == Role.Inst.appearanceData.force)
                {
                    result.color = Consts.Unity_Color_Green;
                }
                else
                {
                    bool isChest = Data.Inst.npcStageData.ContainsKey(Stage.Inst.roles[roleId].npcStageId)
                        && Data.Inst.npcStageData[Stage.Inst.roles[roleId].npcStageId].rank == ENpcRank.Chest;

                    if (isChest)
                    {
                        result.color = new Color32(255, 186, 0, 255);
                    }
                    else
                    {
                        result.color = Consts.Unity_Color_Red;
                    }
                }

                // Hidden roles get alpha 0 rather than being deactivated, so their sprites are
                // still tracked and positioned.
                result.alpha = Stage.Inst.roles[roleId].showInMiniMap ? 1.0f : 0.0f;

                sprite_MapRoles.Add(roleId, result);
            }


            // World x/z map to sprite x/y; this runs every frame for every listed living role,
            // including one just created.
            sprite_MapRoles[roleId].cachedTransform.localPosition = new Vector3(Stage.Inst.roles[roleId].transform.position.x, Stage.Inst.roles[roleId].transform.position.z, 0.0f) * miniMapScale;
        }
    }


    /// <summary>
    /// Recolours and re-hides an existing sprite using the same rules as creation. It returns
    /// silently when no sprite exists yet, and the next frame's creation then reads the current
    /// role state anyway.
    /// </summary>
    public void UpdateRole(uint roleId)
    {
        UISprite newSpriteMapRole;
        if(sprite_MapRoles.TryGetValue(roleId, out newSpriteMapRole) == false)
        {
            return;
        }

        if (roleId == Role.Inst.roleId)
        {
            newSpriteMapRole.color = Consts.Unity_Color_MiniMapBlue;
        }
        else if (Stage.Inst.roles[roleId].ownerId == Role.Inst.roleId)
        {
            newSpriteMapRole.color = Consts.Unity_Color_MiniMapBlue;
        }
        else if (Stage.Inst.roles[roleId].force == Role.Inst.appearanceData.force)
        {
            newSpriteMapRole.color = Consts.Unity_Color_Green;
        }
        else
        {
            bool isChest = Data.Inst.npcStageData.ContainsKey(Stage.Inst.roles[roleId].npcStageId)
                && Data.Inst.npcStageData[Stage.Inst.roles[roleId].npcStageId].rank == ENpcRank.Chest;

            if (isChest)
            {
                newSpriteMapRole.color = new Color32(255, 186, 0, 255);
            }
            else
            {
                newSpriteMapRole.color = Consts.Unity_Color_Red;
            }
        }

        newSpriteMapRole.alpha = Stage.Inst.roles[roleId].showInMiniMap ? 1.0f : 0.0f;
    }


    /// <summary>
    /// Does nothing when the role has no sprite.
    /// </summary>
    public void RoleDisappear(uint roleId)
    {
        if (sprite_MapRoles.ContainsKey(roleId) == false)
        {
            return;
        }

        Destroy(sprite_MapRoles[roleId].gameObject);
        sprite_MapRoles.Remove(roleId);
    }
}
