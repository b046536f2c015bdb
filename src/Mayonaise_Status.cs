// LIVING: no mayonnaise (the default), INIT: mayonnaise, SLOVENT: solvent.
public enum Mayonaise_Status
{
    LIVING,
    INIT,
    SLOVENT
}
