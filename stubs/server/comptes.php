<?php
// Stand-in for the account server's storage: a plain text file outside the tracked files, named
// by COMPTES, one account a line: mail, SHA-384 hex of the password, name, username, birthday
// and the games it owns, separated by tabs. It starts with the shipped account.
$fichier = getenv('COMPTES') ?: sys_get_temp_dir() . '/comptes.txt';
if (!file_exists($fichier)) {
    file_put_contents($fichier, "joueur@exemple.fr\t" . hash('sha384', 'motdepasse') . "\tJean Joueur\tjjoueur\t01/01/2000\tLabyrinthe\n");
}

function compte($fichier, $mail)
{
    foreach (file($fichier, FILE_IGNORE_NEW_LINES | FILE_SKIP_EMPTY_LINES) as $ligne) {
        $champs = explode("\t", $ligne);
        if (strcasecmp($champs[0], $mail) === 0) {
            return $champs;
        }
    }
    return null;
}
