/// <summary>
/// Seven hair variants numbered consecutively from 0 to 6.
/// </summary>
public enum HairVariant
{
    HAIR_PROBADOR = 0,
	HAIR_ESCAPARATE = 1,
    HAIR_AMIGURUMI = 2,
    HAIR_PUNTO = 3,
    HAIR_MAQUINA = 4,
    HAIR_ATENCION= 5,
    HAIR_BASTIDOR = 6,
}
