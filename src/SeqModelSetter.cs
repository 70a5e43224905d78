/*
 * Variant setter whose Init builds the RoleController from its own npcID and type fields, rather
 * than reading a PlantObjectController, and passes false as the appearance's last flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SeqModelSetter : SeqPlantModelSetter 
{
	public int npcID;
    public EObject type;
    
    public override void Init()
    {
        roleController = NGUITools.AddMissingComponent<RoleController>(this.gameObject);
        roleController.kind = type;

        roleController.appearance = new Appearance(Stage.Inst.GetFreeRoleId(), (ushort)npcID, false);
        roleController.modelController = roleController.gameObject.AddComponent<ModelController>();
    }

}
