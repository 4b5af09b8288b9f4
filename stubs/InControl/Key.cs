// Stand-in for InControl's Key: the keyboard keys a binding can name.
namespace InControl
{
    public enum Key
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Key0, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9,
        LeftArrow, RightArrow, UpArrow, DownArrow,
        Space, Return, Escape, Backspace, Tab
    }
}
