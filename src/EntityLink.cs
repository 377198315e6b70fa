/*
 * Ties a GameObject to one Entitas entity: Link retains the entity with the EntityLink as owner
 * and Unlink releases it, so the entity stays referenced exactly as long as the link exists.
 */
using Entitas;
using UnityEngine;

public class EntityLink : MonoBehaviour
{
    Entity _entity;
    Pool _pool;

    public Entity entity { get { return _entity; } }
    public Pool pool { get { return _pool; } }
    

    public void Link(Entity entity, Pool pool)
    {
        // A second Link without an Unlink throws instead of dropping the first retain.
        if (_entity != null)
        {
            throw new System.Exception("EntityLink is already linked to " + _entity + "!");
        }

        _entity = entity;
        _pool = pool;
        _entity.Retain(this);
    }

    public void Unlink()
    {
        if (_entity == null)
        {
            throw new System.Exception("EntityLink is already unlinked!");
        }

        _entity.Release(this);
        _entity = null;
        _pool = null;
    }
    
}

public static class EntityLinkExtension
{
    public static EntityLink GetEntityLink(this GameObject gameObject)
    {
        return gameObject.GetComponent<EntityLink>();
    }


    public static EntityLink Link(this GameObject gameObject, Entity entity, Pool pool)
    {
        var entityLink = gameObject.GetEntityLink();

        // Adds the component on first use; a GameObject that is already linked still throws from
        // Link.
        if (entityLink == null)
        {
            entityLink = gameObject.AddComponent<EntityLink>();
        }

        entityLink.Link(entity, pool);

        return entityLink;
    }

    public static void Unlink(this GameObject gameObject)
    {
        gameObject.GetEntityLink().Unlink();
    }
}
