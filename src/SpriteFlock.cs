/*
 * Spawns a tinted sprite under this object that rises and drifts left, then destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class SpriteFlock : MonoBehaviour
{
    [SerializeField] private GameObject _spritePrefab;
    [SerializeField] private Color[] _colours;
    [SerializeField] private Vector2 _scaleRange;

    private void Update()
    {
    }

    private void Spawn()
    {
        GameObject sprite = Instantiate(_spritePrefab);
        Transform spriteTransform = sprite.transform;
        spriteTransform.SetParent(transform);
        // One random factor on all axes keeps the sprite's proportions.
        float scale = Random.Range(_scaleRange.x, _scaleRange.y);
        spriteTransform.localScale = new Vector3(scale, scale, scale);
        spriteTransform.localRotation = Quaternion.identity;

        // The int overload of Random.Range excludes its maximum, so z is 0, 1 or 2; x is a float
        // between -3 and 2.
        spriteTransform.localPosition = new Vector3(Random.Range(-3f, 2f), 0f, Random.Range(0, 3));

        // The sprite moves 3 units left to height 12 over 1.5 s at constant speed, keeping its z.
        spriteTransform.DOLocalMove(
                new Vector3(spriteTransform.localPosition.x - 3f, 12f, spriteTransform.localPosition.z), 1.5f)
            .SetEase(Ease.Linear).OnComplete(() =>
            {
                Destroy(sprite);
            });

        int randomIndex = Random.Range(0, _colours.Length);
        sprite.GetComponent<SpriteRenderer>().color = _colours[randomIndex];
    }
}
