/*
 * The four staff kinds, with Doctor first and so the default value.
 */
namespace wcbm
{
    public enum StaffType
    {
        Doctor,
        Therapist,
        Trainer,
        Secretary
    }
}
