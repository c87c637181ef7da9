<?php
// Stand-in for the account server's registration: adds the account unless its mail is used.
require __DIR__ . '/comptes.php';
$mail = $_GET['mail'] ?? '';
if (compte($fichier, $mail) !== null) {
    echo 'Cette adresse mail est déjà utilisée';
} else {
    $champs = [$mail, hash('sha384', $_GET['mdp'] ?? ''), $_GET['name'] ?? '', $_GET['username'] ?? '', $_GET['birth'] ?? '', ''];
    file_put_contents($fichier, implode("\t", $champs) . "\n", FILE_APPEND | LOCK_EX);
    echo 'Registration succesful !';
}
