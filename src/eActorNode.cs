/// <summary>
/// The node of a role's model that an effect attaches to (stRoleEffectData.actorNode); each name is
/// the node's name in the model.
/// </summary>
public enum eActorNode
{
}
