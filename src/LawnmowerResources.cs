/*
 * Looks up lawnmower sprites by move direction and, for body, liquid and rivet, by a color index.
 * Each getter first collapses the four move directions to two sprite orientations, then takes the
 * first entry in its array whose GetDirection matches and asks it for the sprite. Only Down and
 * Left art is stored. Lawnmower then mirrors it through SpriteComponent.SetDirection, which flips
 * for Right and Up.
 */
using System;
using System.Linq;
using Match3Engine.Builder.Resource;
using UnityEngine;

public class LawnmowerResources : ScriptableObject {
    [SerializeField] SpriteResourceSheet[] body;
    [SerializeField] SpriteResourceSheet[] liquid;
    [SerializeField] SpriteResource[] glass;
    [SerializeField] SpriteResource[] blade;
    [SerializeField] SpriteResourceSheet[] rivet;
    [SerializeField] SpriteResource[] bladeOver;

    /// <summary>
    /// Body, liquid and rivet come from sheets that take the color index. Glass, blade and
    /// bladeOver come from single resources with no color. Each array needs an entry for both
    /// orientations.
    /// </summary>
    public Sprite GetBody(Match3Engine.MoveDirection bodyDirection, int color) {
        var spriteDirection = ToSpriteDirection(bodyDirection);
        return body.FirstOrDefault(r => r.GetDirection() == spriteDirection).GetSprite(color);
    }

    public Sprite GetLiquid(Match3Engine.MoveDirection bodyDirection, int color) {
        var spriteDirection = ToSpriteDirection(bodyDirection);
        return liquid.FirstOrDefault(r => r.GetDirection() == spriteDirection).GetSprite(color);
    }
    
    public Sprite GetGlass(Match3Engine.MoveDirection bodyDirection) {
        var spriteDirection = ToSpriteDirection(bodyDirection);
        return glass.FirstOrDefault(r => r.GetDirection() == spriteDirection).GetSprite();
    }
    
    public Sprite GetBlade(Match3Engine.MoveDirection bodyDirection) {
        var spriteDirection = ToSpriteDirection(bodyDirection);
        return blade.FirstOrDefault(r => r.GetDirection() == spriteDirection).GetSprite();
    }

    public Sprite GetRivet(Match3Engine.MoveDirection bodyDirection, int color) {
        var spriteDirection = ToSpriteDirection(bodyDirection);
        return rivet.FirstOrDefault(r => r.GetDirection() == spriteDirection).GetSprite(color);
    }
    
    public Sprite GetBladeOver(Match3Engine.MoveDirection bodyDirection) {
        var spriteDirection = ToSpriteDirection(bodyDirection);
        return bladeOver.FirstOrDefault(r => r.GetDirection() == spriteDirection).GetSprite();
    }

    /// <summary>
    /// Folds a move direction into the stored orientation: Up and Down map to Down, Left and Right
    /// map to Left. For example, Right returns Left. Any other enum value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private SpriteDirection ToSpriteDirection(Match3Engine.MoveDirection direction) {
        switch (direction) {
            case Match3Engine.MoveDirection.Down:
            case Match3Engine.MoveDirection.Up:
                return SpriteDirection.Down;
            case Match3Engine.MoveDirection.Left:
            case Match3Engine.MoveDirection.Right:
                return SpriteDirection.Left;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
