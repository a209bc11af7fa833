// Stand-in for the maker's CommonLang.Geometry: a plain value point.
namespace CommonLang.Geometry
{
    public struct Vector2
    {
        public float X;
        public float Y;
        public Vector2(float x, float y) { X = x; Y = y; }
    }
}
