/*
 * Turns a role's game object into a kinematic trigger volume and passes Unity trigger enter, stay
 * and exit contacts to optional callbacks as the other game object. Awake adds the physics
 * components, then Initialization must get the owning role to size the capsule and set which
 * object to ignore.
 */
using UnityEngine;



public class RoleEventListener : MonoBehaviourEx {


    public RoleController self;
    public CollisionEventCallback onEnter;
    public CollisionEventCallback onStay;
    public CollisionEventCallback onExit;

    public CapsuleCollider capsuleCollider{private set;get;}

    void Awake() {

        gameObject.layer = 10;

        // A kinematic, gravity-free rigidbody lets trigger events fire without physics moving the
        // object.
        NGUITools.AddMissingComponent<Rigidbody>( gameObject );
        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;

        NGUITools.AddMissingComponent<CapsuleCollider>( gameObject );
        collider.isTrigger = true;

    }

    public void Initialization( RoleController selfRole ) {
        self = selfRole;
        // Relies on Awake having added the capsule; the cast throws if another collider type is
        // attached.
        capsuleCollider = (CapsuleCollider)collider;
        capsuleCollider.center = Vector3.zero;
        // The trigger reaches three role radii out, so a radius of 0.5 gives 1.5.
        capsuleCollider.radius = self.radius * 3;
        capsuleCollider.height = self.height;
    }

    void OnTriggerEnter( Collider other ) {

        // Contacts with the owner's own object are dropped; before Initialization self is null and
        // every contact passes.
        if( self != null && self.gameObject == other.gameObject ) {
            return;
        }

        if( onEnter == null ) {
            return;
        }

        onEnter( other.gameObject );

    }

    void OnTriggerStay( Collider other ) {

        if( self != null && self.gameObject == other.gameObject ) {
            return;
        }

        if( onStay == null ) {
            return;
        }

        onStay( other.gameObject );
    }

    void OnTriggerExit( Collider other ) {

        if( self != null && self.gameObject == other.gameObject ) {
            return;
        }

        if( onExit == null ) {
            return;
        }

        onExit( other.gameObject );
    }

}
