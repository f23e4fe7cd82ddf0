/*
 * Declares NetworkCallBack, a LanviRex delegate that takes and returns nothing.
 */
namespace LanviRex
{
    public delegate void NetworkCallBack();
}
