namespace Belvanor.Podatelna.DsLibrary.Vycty
{
    /// <summary>
    /// Datova schranka umoznuje zakladani a spravu uzivatelu ktere spravuje jejich administator. 
    /// Administratoru muzete pridelit jednu z uvedenych uroveni pristupu, prvni uroven je ta nejnizsi.
    /// Uroven odesilani obsahuje moznost podavat dokumenty.
    /// Uroven Spravce umoznuje spravovat DS vcetne pridelovani opravneni osobam pouzivajicim DS.
    /// </summary>
    public enum UrovnePristupuKDs
    {
        /// <summary>
        /// Uroven vyhledavani - 10 - pouze ohledani posledni zpravy existuje, jestli existuji nove prijate zpravy
        /// </summary>
        Vyhledavani = 10,
        /// <summary>
        /// Uroven stahovani - 20 - pouze stahnout prijatou zpravu, ale nelze ji pomoci DS odeslat dal
        /// </summary>
        Stahovani = 20,
        /// <summary>
        /// Uroven odesilani - 30 - pouze odesilat nove zpravy, ale nelze je stahovat z DS
        /// </summary>
        Odesilani = 30,
        /// <summary>
        /// Uroven stahovani i odesilani - 40 - oboji najednou
        /// </summary>
        StahovaniAOdesilani = 40,
        /// <summary>
        /// Uroven spravce - 50 - vse, co umozuje prihl. v prostredi Datove schranky 
        /// a administrovat uzivatele pomoci ovladacich prvku v ramci IS spravy
        /// </summary>
        Spravce = 50,
    }
}
