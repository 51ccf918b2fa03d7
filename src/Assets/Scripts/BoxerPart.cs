namespace wcbm
{
    /// <summary>
    /// The customizable parts of a boxer's look, in the order of BoxerCustomization's parts.
    /// </summary>
    public enum BoxerPart
    {
        Body,
        Head,
        Ears,
        Nose,
        Mouth,
        Eyes,
        Hair,
        Eyebrows,
        FacialHair,
        Sportsbra,
        FaceMark,
        TattooFace,
        Earrings,
        ScarTorso,
        ScarRightArm,
        ScarLeftArm,
        TattooTorso,
        TattooArm,
        BandagesArm,
        BandagesLeg,
        Boots,
        Coat,
        Gloves,
        Necklace,
        Trunks,
        TattooLegs,
        CoatDesign,
        GlovesSecondary,
        TrunksSecondary,
        TrunksTertiary,
        BootsDesign
    }
}
