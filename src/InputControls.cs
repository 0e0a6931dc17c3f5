using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as the engine generates them from the input actions asset, in their
/// plainest working form: one map, Gameplay, with one keyboard binding per action.
/// </summary>
public class InputControls
{
    public GameplayActions Gameplay { get; } = new GameplayActions(new InputActionMap("Gameplay"));

    public class GameplayActions
    {
        readonly InputActionMap map;
        public InputAction Jump, Hook, Attack, Block, Shuriken, Use, Menu;

        public GameplayActions(InputActionMap map)
        {
            this.map = map;
            Jump = map.AddAction("Jump", "<Keyboard>/space");
            Hook = map.AddAction("Hook", "<Keyboard>/r");
            Attack = map.AddAction("Attack", "<Keyboard>/j");
            Block = map.AddAction("Block", "<Keyboard>/k");
            Shuriken = map.AddAction("Shuriken", "<Keyboard>/l");
            Use = map.AddAction("Use", "<Keyboard>/e");
            Menu = map.AddAction("Menu", "<Keyboard>/escape");
        }

        public void Enable() => map.Enable();
        public void Disable() => map.Disable();
    }
}
