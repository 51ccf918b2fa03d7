namespace wcbm
{
    /// <summary>
    /// The staff roles a manager can hire.
    /// </summary>
    public enum StaffType
    {
        Doctor,
        Therapist,
        Trainer,
        Secretary
    }
}
